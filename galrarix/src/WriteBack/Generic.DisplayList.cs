/*
 * Builds the DisplayList for a writeback form on one table. The list holds the form's fields,
 * their display hints, the SQL used to validate lookups, the field grouping, and the insert,
 * update and delete rights of the current session. GetDisplayList first resolves the product and
 * table, runs the table's initialise events through a Resolver and loads any saved settings. It
 * then walks the field hierarchy, turning each plain field into a DisplayItem; lookup fields are
 * rewritten onto their target table. Permission layers after that only narrow the rights, and
 * _BuildSqlTemplates runs last because it reads them. Any exception is logged with a stage trace,
 * and the method then returns false.
 */
using System;
using System.Collections.Generic;

using galrarix.Server;
using galrarix.Connection;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Schema.Product;
using galrarix.Schema.Table;
using galrarix.Schema.Process;
using static galrarix.Schema.Process.Module;
using galrarix.Schema.Hierarchy;
using galrarix.Types;
using galrarix.Types.Writeback;
using galrarix.Eval;
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Debug;
using galrarix.FormDesigner;
using Hierarchy = galrarix.Schema.Hierarchy;
using Item = galrarix.Schema.Field.Item;
using Process = galrarix.Query.Process;
using Product = galrarix.Schema.Product;
using ProductSettings = galrarix.Server.ProductSettings;
using Table = galrarix.Schema.Table;
using User = galrarix.Server.User;
using UserSession = galrarix.Server.UserSession;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        #region	==== Functionality ====

        /// <summary>
        /// Returns false only when the product or table cannot be found, or when an exception
        /// escapes. A true result means the list was built, not that the user may use it. Denials
        /// are recorded on displayList itself, through accessGranted and the allowInsert,
        /// allowUpdate and allowDelete flags, so callers must read those flags as well as the
        /// return value.
        /// </summary>
        public bool GetDisplayList(Guid userSessionID, Query.Command.Item queryItem, out DisplayList displayList)
        {
            // The list is created from the query item before the try block, so every return path
            // leaves the out parameter assigned, including the early false returns and the
            // exception handler. The settings it holds at this point are replaced further down
            // when saved settings are found for this session, product and table.
            displayList = new DisplayList(queryItem);

            // The stage row ID is set here and again after the settings load, because a failed
            // SettingsFind replaces the settings object.
            if (_stageRowID != 0)
            {
                displayList.settings.stageRowID = _stageRowID;
            }

            //trace
            string trace = "";

            // Each stage appends its name and a line break to trace before it starts. The string
            // is read only in the catch at the end, where it is added to the logged error. The log
            // therefore shows the last stage reached; for example, a failure while walking the
            // fields leaves "GetFlatList" as the final entry.
            try
            {
                trace += "valid Product & table\r\n";
                Product.Item product;
                // FindCodeUnique matches the query's product code. An unknown product ends the
                // build with false. Because this return happens inside the try without throwing,
                // the catch is not reached and nothing is logged, unlike a failure that throws.
                if (!_core.product.FindCodeUnique(queryItem.productCode, out product))
                {
                    return false;
                }

                //check for FM table sync (process)
                if (product.IsSystem() && queryItem.tableCode.StartsWith("FM"))
                {
                    // For tables whose code starts with "FM" in the System product, the datamodel
                    // sync check runs with false before the table lookup. A second call, with
                    // true, is made below only when the table is still missing, and it is followed
                    // by one more lookup.
                    FormDesigner.Library.DatamodelSyncCheck(_core, false);
                }

                Table.Item tableWB;
                // A table that is not found fails at once unless its code starts with "FM". Such
                // tables get one retry after the second sync. The retry branch tests only the
                // table code, so it covers FM tables of any product, not only the System product.
                if (!product.table.FindCode(queryItem.tableCode, out tableWB))
                {
                    if (queryItem.tableCode.StartsWith("FM"))
                    {
                        FormDesigner.Library.DatamodelSyncCheck(_core, true);

                        if (product.table.FindCode(queryItem.tableCode, out tableWB))
                        {
                            //table check OK
                            //continue
                        }
                        else
                        {
                            //table check failed;
                            return false;
                        }
                    }
                    else
                    {
                        //table check failed;
                        return false;
                    }
                }

                //fix for inserting data into different table, other than the table it was called from			
                _evalSharedObjects.queryItem = queryItem;
                // The resolver carries the session, product, table and query item, and it expands
                // {tokens} and ##IF blocks in the text passed to Parse. Its _tableItem and
                // _fieldItem are reassigned as each field and lookup target is processed. Every
                // later Parse call therefore resolves against whichever table and field were set
                // last, and moving a Parse call to another place can change what it produces.
                Resolver resolver = new Resolver(userSessionID, product, tableWB, queryItem);
                // The web channel URL kept on this instance is handed to the resolver here, before
                // the initialise events below receive the resolver and before any Parse call is
                // made with it.
                resolver.webChannelUrl = _webChannelUrl;
                // The language code is optional. If the resolver has no session language,
                // _languageCode keeps its previous value.
                try { _languageCode = resolver._userSession.language.code; }
                catch { }

                trace += "onInitialiseGlobal\r\n";
                // The global initialise event runs in process test mode until the table records it
                // as done. Custom fields are checked right after it, since the event can change
                // them.
                if (!tableWB.processEvents.onInitialiseGlobal.initializeDone)
                {
                    // processTestMode is switched on before the event runs. Nothing in this method
                    // switches it off again, so every later event, Parse call and condition test
                    // made through this resolver also runs with it on.
                    resolver.processTestMode = true;
                    product.ProcessEventExecute(ModCategory.Custom, tableWB.processEvents.onInitialiseGlobal, queryItem, resolver);
                    tableWB.CustomFieldsCheck();
                }

                trace += "onInitialiseUser\r\n";
                // The global event is gated by initializeDone on the table, but the per-user event
                // is gated by Active() and by the session cache below. As a result the per-user
                // event runs once for each new session, not once for the table.
                if (tableWB.processEvents.onInitialiseUser.Active())
                {
                    // The user-initialise event runs at most once per session for each product and
                    // table. The key, "[product:table]", is appended to a session string that
                    // serves as a cache, tested again under the session lock.
                    string eventText = "[" + product.codeUnique + ":" + tableWB.code + "]";
                    // The first Contains test is made without the lock, so sessions that have
                    // already run the event skip locking entirely. The test is repeated inside the
                    // lock because another request on the same session may have added the key in
                    // the meantime. Each key is bracketed, so "[P1:T1]" is not a substring of
                    // "[P1:T10]", and one table's key cannot hide another table's key.
                    if (!resolver._userSession.tableEventsProcessedCache.Contains(eventText))
                    {
                        // Locking on the session object makes concurrent requests of one session
                        // take turns through this block. Requests from other sessions lock other
                        // objects and do not wait here.
                        lock (resolver._userSession)
                        {
                            if (!resolver._userSession.tableEventsProcessedCache.Contains(eventText))
                            {
                                // The key is recorded before the event runs. If the event throws,
                                // the exception reaches the outer catch and the build returns
                                // false. Later calls in the same session still find the key, treat
                                // the event as done and do not repeat it.
                                resolver._userSession.tableEventsProcessedCache += eventText;
                                resolver.processTestMode = true;
                                // The event runs while the lock is held. However, other requests
                                // of this session that reach the unlocked test after the key was
                                // appended skip the event without waiting for it to finish.
                                product.ProcessEventExecuteUserSession(tableWB.processEvents.onInitialiseUser, resolver._userSession, queryItem, resolver, true);
                            }
                        }
                    }
                }

                //load settings
                if (!SettingsFind(userSessionID, queryItem.productCode, queryItem.tableCode, out displayList.settings))
                {
                    displayList.settings = new Settings();
                    if (_stageRowID != 0)
                    {
                        displayList.settings.stageRowID = _stageRowID;
                    }
                }
                trace += "settings\r\n";

                //if the settings contains a title or description - use these in place
                if (displayList.settings.title.Length > 0)
                {
                    // A non-empty title in the settings wins over the table description. An empty
                    // title falls back to the table's description text, which getText produces
                    // with the resolver. The extended description below follows the same rule,
                    // using settings.description and the table's descriptionExt.
                    displayList.description = displayList.settings.title;
                }
                else
                {
                    displayList.description = tableWB.description.getText(resolver);
                }

                if (displayList.settings.description.Length > 0)
                {
                    displayList.descriptionExt = displayList.settings.description;
                }
                else
                {
                    displayList.descriptionExt = tableWB.descriptionExt.getText(resolver);
                }

                // sqlTableName is copied here as it stands and is expanded by the Parse call after
                // the delete check. tableCode stays the plain table code; the permission checks
                // later append it to the Wb-Perm state value prefixes to build their lookup keys.
                displayList.tableCode = tableWB.code;
                displayList.sqlTableName = tableWB.sql.name;
                try
                {
                    // A writeback delete statement of exactly "!" disables delete for this table.
                    // A null or missing statement is ignored.
                    if (tableWB.writeback.sqlDelete.Trim().Equals("!"))
                    {
                        // The permission code below only ever assigns false to allowDelete,
                        // allowInsert and allowUpdate. A table whose deletes are disabled here
                        // therefore stays disabled for the whole build.
                        displayList.allowDelete = false;
                    }
                }
                catch { }

                trace += "Parse\r\n";
                // The SQL table name may contain tokens, so it is resolved before anything uses
                // it.
                resolver.Parse(ref displayList.sqlTableName);

                //mode
                switch (tableWB.writeback.mode)
                {
                    case Schema.Table.ItemWriteback.Mode.Auto:
                    // Any unrecognised writeback mode is treated as Auto.
                    default:
                        displayList.processMode = DisplayList.ProcessMode.Auto;
                        break;

                    case Schema.Table.ItemWriteback.Mode.Manual:
                        displayList.processMode = DisplayList.ProcessMode.Manual;
                        break;

                    case Schema.Table.ItemWriteback.Mode.ManualWithValidation:
                        // The schema value ManualWithValidation maps to ManualWithValidate on the
                        // display list. The two enums are separate types, so each case is mapped
                        // by hand, and a new schema mode needs its own case here or it falls into
                        // Auto.
                        displayList.processMode = DisplayList.ProcessMode.ManualWithValidate;
                        break;
                }

                trace += "process\r\n";
                // This Process is created only for the validation call below and is not used after
                // it.
                Process process = new Process(_core);

                // A fresh query item may have no options. One is created so that the hint string
                // can be tested and appended. The query item is changed in place, so the caller's
                // object keeps both the new options and the hint after this method returns.
                if (queryItem.options == null) { queryItem.options = new Query.Command.Options(); }

                // The WritebackContext hint is added only once, so that repeated calls on the same
                // query item do not keep appending it. Validation runs at security level with that
                // hint present.
                if (!queryItem.options.hints.Contains("<WritebackContext/>"))
                {
                    queryItem.options.hints += "<WritebackContext/>";
                }
                // queryItem.details is read right after this call, so validation must come first.
                // The hint appended above is already present while validation runs.
                process.Validate(userSessionID, queryItem, ValidLevel.SuperFields, ValidDetails.None);

                // The platform defaults to MS SQL. It is replaced by the primary connection's
                // platform only when the query details are MainDetails, and the Oracle sequence
                // handling below depends on it.
                displayList.platform = Platform.MsSQL;
                // The 'as' cast yields null for any other details type, which leaves the MS SQL
                // default in place. For MainDetails, the primary connection is resolved from the
                // product's connection template and stored on the details object itself, so the
                // query item keeps carrying that connection after this method.
                MainDetails mainDetails = queryItem.details as MainDetails;
                if (mainDetails != null)
                {
                    mainDetails.connDetails = mainDetails.product.connection.GetPrimaryConnection(mainDetails.product.connectionTemplate);
                    displayList.platform = mainDetails.connDetails.platform;
                }


                trace += "GetFlatList\r\n";
                // The flat list keeps the hierarchy order. Lookup handling relies on a lookup-ID
                // node following its field directly or one node later.
                List<Node> nodes = tableWB.field.hierarchy.GetFlatList();
                // nodepos is advanced at the top of every iteration, before any continue or break,
                // so it always equals the index of the current node in nodes. The newer lookup
                // style relies on this when it reads nodes[nodepos + 1] as the node that follows
                // the current field.
                int nodepos = -1;

                //folder or accordian check
                bool foldersPresent = false;
                // Once a filter-driver field sets lookupAutoAdd, it stays true for the rest of the
                // loop. Only table-lookup fields that come after the driver in hierarchy order are
                // tagged as filter targets; a lookup placed before the driver is not tagged.
                bool lookupAutoAdd = false;

                foreach (Node node in nodes)
                {
                    nodepos++;
                    // A fresh display item is made for every node, including folders and skipped
                    // fields. Only items that reach displayList.Add or options.Add are kept.
                    // fieldOriginal stays null unless a lookup rewrites this item onto a target
                    // field.
                    galrarix.Types.Writeback.DisplayItem fieldItem = new galrarix.Types.Writeback.DisplayItem();
                    DisplayItem fieldOriginal = null;

                    switch (node.category)
                    {
                        case Hierarchy.Category.Folder:
                            // In System product Field Manager tables, folders never switch on tab
                            // grouping.
                            if (tableWB.code.StartsWith("FM") && product.IsSystem())
                            {
                                //to hide folders in Field Manager
                            }
                            else
                            {
                                // foldersPresent only enables the group and tab pass after the
                                // loop. Folders themselves never become display items.
                                foldersPresent = true;
                            }
                            break;

                        default:
                        // The default label shares the Field case, so any node category other than
                        // Folder is handled here as a field.
                        case Hierarchy.Category.Field:
                            //find original field
                            if (node.field.item == null)
                            {
                                // The field item is looked up by ID only when the node does not
                                // hold it yet. The result is written into the node through the out
                                // argument, so later visits to the same node, including the lookup
                                // scans further down, find it already set.
                                tableWB.field.FindID(node.field.ID, out node.field.item);
                            }
                            // This switch is on the schema field's own category. A lookup-ID field
                            // goes to default and gets no display item of its own. It can still be
                            // read as the node that follows a plain field by the lookup code
                            // below.
                            switch (node.field.item.category)
                            {
                                // Only plain fields become display items. Lookup-ID fields and
                                // other categories are handled through their owning field.
                                default:
                                    // This continue continues the foreach over nodes, so the
                                    // skipped node adds nothing. nodepos has already been advanced
                                    // for it.
                                    continue;

                                case galrarix.Schema.Field.Category.Field:
                                    Item origField = node.field.item;
                                    // lookupField is reused for different fields as the code runs.
                                    // In the older style it holds a link-list field of the link
                                    // table and then the lookup-ID node that follows this field.
                                    // In the newer style it holds the following lookup-ID field
                                    // that names the target table.
                                    Item lookupField = null;

                                    //transfer core field data
                                    resolver._tableItem = tableWB;
                                    resolver._fieldItem = origField;
                                    // The resolver's table and field are set before the transfer,
                                    // so any parsing done with the resolver during the transfer
                                    // resolves against this table and field. fieldItem is passed
                                    // by ref and is filled from origField.
                                    _DisplayFieldTransfer(resolver, ref fieldItem, origField);

                                    //unique but not identity
                                    if (fieldItem.isIdentity)
                                    {
                                        // On Oracle, an identity field whose default is a
                                        // ".nextval" expression uses that expression as its
                                        // sequence, and its default is cleared.
                                        if (displayList.platform == Platform.Oracle || displayList.platform == Platform.Oracle)
                                        {
                                            // The default is lower-cased only for this test, so
                                            // ".NEXTVAL" also matches. The stored sequence keeps
                                            // the original case, trimmed. For example, a default
                                            // of "ORD_SEQ.NEXTVAL " becomes the sequence
                                            // "ORD_SEQ.NEXTVAL" and leaves an empty default.
                                            if (fieldItem.defaultValue.ToString().ToLower().Contains(".nextval"))
                                            {
                                                fieldItem.sequence = fieldItem.defaultValue.ToString().Trim();
                                                fieldItem.defaultValue = ""; //cannot have defaul value when identity
                                            }
                                        }
                                    }

                                    //add display item
                                    if (fieldItem.visible || fieldItem.isWritebackField)
                                    {
                                        // Fields marked as writeback options go into the options
                                        // list, not the form items, and are never mandatory. None
                                        // of the lookup or comment handling below applies to them.
                                        if (origField.behaviour.filter.mandatory == FilterMandatory.WritebackOption)
                                        {
                                            fieldItem.isMandatory = false;
                                            // Items added here go to displayList.options only. The
                                            // unique-key counting, the tab grouping, the
                                            // auto-insert test and the duplicate-name pass all
                                            // walk displayList.items, so none of them ever sees
                                            // these items.
                                            displayList.options.Add(fieldItem);
                                        }
                                        else
                                        {
                                            //check if the field is a long string
                                            if (origField.dataType == CalDataType.String ||
                                                origField.sql.dataType == SqlDataType.Text ||
                                                origField.sql.dataType == SqlDataType.Text)
                                            {
                                                // Multi-line is decided from the data type before
                                                // any comment tags are read. The
                                                // <WritebackMulipleLine>, <WritebackMultipleLine>
                                                // and <WritebackSingleLine> tags handled below can
                                                // therefore still override it either way.
                                                fieldItem.isMulipleLine = true;
                                            }
                                            else if (origField.dataTypeBase == CalDataTypeBase.String)
                                            {
                                                // For other string types, only an SQL length of 500
                                                // or more, or of zero or below, gives a multi-line
                                                // input, and only with the Auto validation method.
                                                // For example, a length of 255 stays single-line,
                                                // while a length of 4000 or 0 becomes multi-line
                                                // when validation is Auto.
                                                if (origField.sql.length >= 500 || origField.sql.length <= 0)
                                                {
                                                    if (origField.behaviour.filter.validationMethod == FilterValidationMethod.Auto)
                                                    {
                                                        fieldItem.isMulipleLine = true;
                                                    }
                                                }
                                            }

                                            //comment check
                                            bool useThisDescriptionExt = false;

                                            if (origField.comment.Length > 0)
                                            {
                                                //metadata
                                                string xParseTag, xParseText;
                                                // TagMeta is closed by "_/>" rather than by "/>" as
                                                // the other value tags are. The block found is
                                                // appended as its own SQL comment, and this happens
                                                // whether or not the comment holds any writeback
                                                // tags.
                                                if (origField.comment.Contains("<TagMeta:") &&
                                                    galrarix.Library.Strings.FindBlock("<TagMeta:", "_/>", ref origField.comment, out xParseText, out xParseTag))
                                                {
                                                    fieldItem.sqlFieldName += " /*" + xParseText + "*/";
                                                }

                                                //writeback
                                                if (origField.comment.Contains("<Writeback") || origField.comment.Contains("<ReportFilter"))
                                                {
                                                    if (origField.comment.Contains("<WritebackReadOnly>"))
                                                    {
                                                        fieldItem.isReadyOnly = true;
                                                    }
                                                    if (origField.comment.Contains("<WritebackValueRequired>"))
                                                    {
                                                        fieldItem.isValueRequired = true;
                                                        // A value-required tag sets both flags, so the field
                                                        // is mandatory even when the schema's filter setting
                                                        // does not make it so.
                                                        fieldItem.isMandatory = true;
                                                    }
                                                    // Both spellings of the multi-line tag are accepted.
                                                    // Because the single-line test comes after, a
                                                    // comment that has both tags ends up single-line.
                                                    if (origField.comment.Contains("<WritebackMulipleLine>") ||
                                                        origField.comment.Contains("<WritebackMultipleLine>"))
                                                    {
                                                        fieldItem.isMulipleLine = true;
                                                    }
                                                    if (origField.comment.Contains("<WritebackSingleLine>"))
                                                    {
                                                        fieldItem.isMulipleLine = false;
                                                    }

                                                    if (origField.comment.Contains("<WritebackUseThisDescription>"))
                                                    {
                                                        // useThisDescriptionExt has effect only when this
                                                        // field is later rewritten onto a lookup target. It
                                                        // then keeps the source field's descriptions on the
                                                        // display item, and in the older lookup style it can
                                                        // also keep the source field's default value.
                                                        useThisDescriptionExt = true;
                                                    }

                                                    // Flag tags are copied as they stand, in the fixed
                                                    // order of these tests, so the order of the comments
                                                    // in sqlFieldName follows this code, not the field
                                                    // comment. Every test includes the closing '>'. A
                                                    // comment that holds only
                                                    // <WritebackDropdownListSearch> therefore does not
                                                    // match <WritebackDropdownList>, and
                                                    // <WritebackColorHtmlBasic> does not match
                                                    // <WritebackColorHtml>.
                                                    if (origField.comment.Contains("<WritebackFilterPrompt>")) { fieldItem.sqlFieldName += " /*<WritebackFilterPrompt>*/"; }
                                                    if (origField.comment.Contains("<WritebackFilterDropdown>")) { fieldItem.sqlFieldName += " /*<WritebackFilterDropdown>*/"; }
                                                    if (origField.comment.Contains("<ReportFilter>")) { fieldItem.sqlFieldName += " /*<ReportFilter>*/"; }
                                                    if (origField.comment.Contains("<WritebackFilterSingle>")) { fieldItem.sqlFieldName += " /*<WritebackFilterSingle>*/"; }


                                                    // When a field carries several ColPos tags, all of
                                                    // them are appended here. For lookup items, the
                                                    // block after the lookup code keeps only one of
                                                    // them.
                                                    if (origField.comment.Contains("<WritebackColPos1>")) { fieldItem.sqlFieldName += " /*<WritebackColPos1>*/"; }
                                                    if (origField.comment.Contains("<WritebackColPos2>")) { fieldItem.sqlFieldName += " /*<WritebackColPos2>*/"; }
                                                    if (origField.comment.Contains("<WritebackColPos3>")) { fieldItem.sqlFieldName += " /*<WritebackColPos3>*/"; }
                                                    if (origField.comment.Contains("<WritebackColPos4>")) { fieldItem.sqlFieldName += " /*<WritebackColPos4>*/"; }
                                                    if (origField.comment.Contains("<WritebackNewLine>")) { fieldItem.sqlFieldName += " /*<WritebackNewLine>*/"; }
                                                    if (origField.comment.Contains("<WritebackDropdownList>")) { fieldItem.sqlFieldName += " /*<WritebackDropdownList>*/"; }
                                                    if (origField.comment.Contains("<WritebackDropdownListSearch>")) { fieldItem.sqlFieldName += " /*<WritebackDropdownListSearch>*/"; }
                                                    if (origField.comment.Contains("<WritebackLookupDescr>")) { fieldItem.sqlFieldName += " /*<WritebackLookupDescr>*/"; }
                                                    if (origField.comment.Contains("<LookupWildCard>")) { fieldItem.sqlFieldName += " /*<LookupWildCard>*/"; }
                                                    if (origField.comment.Contains("<WritebackMultiCheckbox>")) { fieldItem.sqlFieldName += " /*<WritebackMultiCheckbox>*/"; }
                                                    if (origField.comment.Contains("<WritebackUseCode>")) { fieldItem.sqlFieldName += " /*<WritebackUseCode>*/"; }

                                                    if (origField.comment.Contains("<WritebackOrientateVert>")) { fieldItem.sqlFieldName += " /*<WritebackOrientateVert>*/"; }
                                                    if (origField.comment.Contains("<WritebackOrientateHorz>")) { fieldItem.sqlFieldName += " /*<WritebackOrientateHorz>*/"; }
                                                    if (origField.comment.Contains("<WritebackMultiSelect>")) { fieldItem.sqlFieldName += " /*<WritebackMultiSelect>*/"; }
                                                    if (origField.comment.Contains("<WritebackCodeDescr>")) { fieldItem.sqlFieldName += " /*<WritebackCodeDescr>*/"; }
                                                    if (origField.comment.Contains("<WritebackNumSpinner>")) { fieldItem.sqlFieldName += " /*<WritebackNumSpinner>*/"; }
                                                    if (origField.comment.Contains("<WritebackNumSlider>")) { fieldItem.sqlFieldName += " /*<WritebackNumSlider>*/"; }
                                                    if (origField.comment.Contains("<WritebackAlwaysFullList>")) { fieldItem.sqlFieldName += " /*<WritebackAlwaysFullList>*/"; }
                                                    if (origField.comment.Contains("<WritebackRadioList>")) { fieldItem.sqlFieldName += " /*<WritebackRadioList>*/"; }
                                                    if (origField.comment.Contains("<WritebackCheckBox>")) { fieldItem.sqlFieldName += " /*<WritebackCheckBox>*/"; }
                                                    if (origField.comment.Contains("<WritebackHideLookup>")) { fieldItem.sqlFieldName += " /*<WritebackHideLookup>*/"; }
                                                    if (origField.comment.Contains("<WritebackQueryBuilder>")) { fieldItem.sqlFieldName += " /*<WritebackQueryBuilder>*/"; }

                                                    if (origField.comment.Contains("<WritebackColorHtml>")) { fieldItem.sqlFieldName += " /*<WritebackColorHtml>*/"; }
                                                    if (origField.comment.Contains("<WritebackColorHtmlBasic>")) { fieldItem.sqlFieldName += " /*<WritebackColorHtmlBasic>*/"; }

                                                    if (origField.comment.Contains("<WritebackGeoPointJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoPointJson>*/"; }
                                                    if (origField.comment.Contains("<WritebackGeoLineJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoLineJson>*/"; }
                                                    if (origField.comment.Contains("<WritebackGeoPolygonJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoPolygonJson>*/"; }
                                                    if (origField.comment.Contains("<WritebackGeoPolylineJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoPolylineJson>*/"; }

                                                    if (origField.comment.Contains("<WritebackCalc>")) { fieldItem.sqlFieldName += " /*<WritebackCalc>*/"; }

                                                    string xCommentTag, xCommentText;
                                                    // Value tags carry a body up to "/>", which
                                                    // FindBlock locates in the comment. In every block,
                                                    // the first value FindBlock returns is the one
                                                    // appended or kept. The variable names swap from
                                                    // block to block, so when editing one of these
                                                    // blocks, check the order of the out arguments
                                                    // rather than their names.
                                                    if (origField.comment.Contains("<WritebackTabIndex:") &&
                                                        Strings.FindBlock("<WritebackTabIndex:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        // Tag bodies that hold {tokens} or ##IF are resolved
                                                        // before they are appended. A failed parse keeps the
                                                        // raw text.
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }

                                                    if (origField.comment.Contains("<WritebackCalcColor:") &&
                                                        Strings.FindBlock("<WritebackCalcColor:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        if ((xCommentText.Contains("{") && xCommentText.Contains("}")) || xCommentText.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentText); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                    }

                                                    // Here the second value FindBlock returns is handled
                                                    // as the body. A leading "_base64:" marker is
                                                    // removed with ReplaceFirst and the rest is decoded.
                                                    // If decoding throws, the body is left as it was
                                                    // found.
                                                    if (origField.comment.Contains("<WritebackCalcCustom:") &&
                                                        Strings.FindBlock("<WritebackCalcCustom:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        // Custom calculation and onchange script bodies are
                                                        // decoded if prefixed "_base64:", then resolved, and
                                                        // always stored base64-encoded again. Their content
                                                        // therefore cannot break the surrounding SQL
                                                        // comment.
                                                        if (xCommentTag.StartsWith("_base64:"))
                                                        {
                                                            try { xCommentTag = Data.DecryptBase64(Strings.ReplaceFirst(xCommentTag, "_base64:", "")); }
                                                            catch { }
                                                        }

                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }

                                                        // The body is encoded again and wrapped in a rebuilt
                                                        // tag. Whether the comment held plain text or
                                                        // already encoded text, the display item ends up
                                                        // carrying the "_base64:" form of the tag.
                                                        fieldItem.sqlFieldName += " /*<WritebackCalcCustom:_base64:" + Data.EncryptBase64(xCommentTag) + "/>*/";
                                                    }

                                                    if (origField.comment.Contains("<WritebackJsOnchange:") &&
                                                        Strings.FindBlock("<WritebackJsOnchange:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        if (xCommentTag.StartsWith("_base64:"))
                                                        {
                                                            try { xCommentTag = Data.DecryptBase64(Strings.ReplaceFirst(xCommentTag, "_base64:", "")); }
                                                            catch { }
                                                        }

                                                        // The onchange script is resolved only for {tokens},
                                                        // not for ##IF, unlike the other tag bodies.
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*<WritebackJsOnchange:_base64:" + Data.EncryptBase64(xCommentTag) + "/>*/";
                                                    }

                                                    if (origField.comment.Contains("<WritebackHintEnter:") &&
                                                        Strings.FindBlock("<WritebackHintEnter:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        if ((xCommentText.Contains("{") && xCommentText.Contains("}")) || xCommentText.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentText); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                    }

                                                    // Allowed characters are appended without token
                                                    // parsing, so braces or ##IF in the character list
                                                    // are kept as written.
                                                    if (origField.comment.Contains("<WritebackAllowChars:") &&
                                                        Strings.FindBlock("<WritebackAllowChars:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }

                                                    //tabs
                                                    if (origField.comment.Contains("<WritebackTab:") &&
                                                        Strings.FindBlock("<WritebackTab:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        if ((xCommentText.Contains("{") && xCommentText.Contains("}")) || xCommentText.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentText); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                    }
                                                    if (origField.comment.Contains("<WritebackFrame:") &&
                                                        Strings.FindBlock("<WritebackFrame:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }

                                                    //sections
                                                    if (origField.comment.Contains("<WritebackSecHeader:") &&
                                                        Strings.FindBlock("<WritebackSecHeader:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }
                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }
                                                    if (origField.comment.Contains("<WritebackSecFooter:") &&
                                                        Strings.FindBlock("<WritebackSecFooter:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }
                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }

                                                    //display XML
                                                    if (origField.comment.Contains("<WritebackDisplayFormat:") &&
                                                        Strings.FindBlock("<WritebackDisplayFormat:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        if ((xCommentText.Contains("{") && xCommentText.Contains("}")) || xCommentText.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentText); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                    }

                                                    //excel export columns
                                                    if (origField.comment.Contains("<WritebackExpCol:") &&
                                                        Strings.FindBlock("<WritebackExpCol:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }

                                                    //pivot groups
                                                    if (origField.comment.Contains("<WritebackGroup:") &&
                                                        Strings.FindBlock("<WritebackGroup:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        if ((xCommentText.Contains("{") && xCommentText.Contains("}")) || xCommentText.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentText); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                    }

                                                    //field width
                                                    if (origField.comment.Contains("<WritebackColWidth:") &&
                                                        Strings.FindBlock("<WritebackColWidth:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        if ((xCommentTag.Contains("{") && xCommentTag.Contains("}")) || xCommentTag.Contains("##IF"))
                                                        {
                                                            try { resolver.Parse(ref xCommentTag); }
                                                            catch { }
                                                        }

                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }

                                                    //field xoffset - ie overlapping
                                                    if (origField.comment.Contains("<WritebackColXOffset:"))
                                                    {
                                                        //overlapping
                                                        if (Strings.FindBlock("<WritebackColXOffset:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                        {
                                                            if ((xCommentText.Contains("{") && xCommentText.Contains("}")) || xCommentText.Contains("##IF"))
                                                            {
                                                                try { resolver.Parse(ref xCommentText); }
                                                                catch { }
                                                            }

                                                            fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                        }
                                                    }
                                                    if (origField.comment.Contains("<WritebackEncrypt>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackEncrypt>*/";
                                                    }

                                                    //passwords
                                                    if (origField.comment.Contains("<WritebackPassword"))
                                                    {
                                                        if (origField.comment.Contains("<WritebackPasswordSHA256>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPasswordSHA256>*/";
                                                        }
                                                        else if (origField.comment.Contains("<WritebackPasswordSHA256NoCheck>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPasswordSHA256NoCheck>*/";
                                                        }
                                                        else if (origField.comment.Contains("<WritebackPasswordSHA256Optional>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPasswordSHA256Optional>*/";
                                                        }
                                                        else if (origField.comment.Contains("<WritebackPasswordEncrypt>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPasswordEncrypt>*/";
                                                        }
                                                        else if (origField.comment.Contains("<WritebackPasswordEncryptNoCheck>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPasswordEncryptNoCheck>*/";
                                                        }
                                                        else if (origField.comment.Contains("<WritebackPasswordEncryptOptional>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPasswordEncryptOptional>*/";
                                                        }
                                                        else if (origField.comment.Contains("<WritebackPassword>"))
                                                        {
                                                            fieldItem.sqlFieldName += " /*<WritebackPassword>*/";
                                                        }
                                                    }

                                                    //files
                                                    if (origField.comment.Contains("<WritebackFileImage>"))
                                                    {
                                                        // The image tag is a plain flag and leaves
                                                        // visibility alone, unlike the type, name and size
                                                        // tags below.
                                                        fieldItem.sqlFieldName += " /*<WritebackFileImage>*/";
                                                    }
                                                    if (origField.comment.Contains("<WritebackFileType>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackFileType>*/";

                                                        // File type, name and size fields are made visible
                                                        // but hidden, so that their values stay on the form
                                                        // even when the field itself is not shown.
                                                        if (!fieldItem.visible)
                                                        {
                                                            fieldItem.visible = true;
                                                            fieldItem.isHidden = true;
                                                            //needed for file text!
                                                        }
                                                    }
                                                    if (origField.comment.Contains("<WritebackFileName>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackFileName>*/";

                                                        if (!fieldItem.visible)
                                                        {
                                                            fieldItem.visible = true;
                                                            fieldItem.isHidden = true;
                                                            //needed for file text!
                                                        }
                                                    }
                                                    if (origField.comment.Contains("<WritebackFileSize>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackFileSize>*/";

                                                        if (!fieldItem.visible)
                                                        {
                                                            fieldItem.visible = true;
                                                            fieldItem.isHidden = true;
                                                            //needed for file text!                                                
                                                        }
                                                    }
                                                    // The size limit is appended as found, without token
                                                    // parsing, and so is the extension list below.
                                                    // Tokens in either are therefore not resolved,
                                                    // unlike the tab, frame, width or format tags.
                                                    if (origField.comment.Contains("<WritebackFileSizeLimit:") &&
                                                        Strings.FindBlock("<WritebackFileSizeLimit:", "/>", ref origField.comment, out xCommentTag, out xCommentText))
                                                    {
                                                        fieldItem.sqlFieldName += " /*" + xCommentTag + "*/";
                                                    }
                                                    if (origField.comment.Contains("<WritebackFileExt:") &&
                                                        Strings.FindBlock("<WritebackFileExt:", "/>", ref origField.comment, out xCommentText, out xCommentTag))
                                                    {
                                                        fieldItem.sqlFieldName += " /*" + xCommentText + "*/";
                                                    }

                                                    //date time
                                                    if (origField.comment.Contains("<WritebackCreatedDateTimeUTC>"))
                                                    {
                                                        // The audit date and user tags always set the field
                                                        // to visible and hidden, even when it was visible
                                                        // already. The file tags above do this only for
                                                        // fields that were not visible, so a visible
                                                        // created-date column is still marked hidden here.
                                                        fieldItem.sqlFieldName += " /*<WritebackCreatedDateTimeUTC>*/";
                                                        fieldItem.visible = true;
                                                        fieldItem.isHidden = true;
                                                    }
                                                    if (origField.comment.Contains("<WritebackCreatedDateTime>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackCreatedDateTime>*/";
                                                        fieldItem.visible = true;
                                                        fieldItem.isHidden = true;
                                                    }
                                                    if (origField.comment.Contains("<WritebackModifiedDateTimeUTC>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackModifiedDateTimeUTC>*/";
                                                        fieldItem.visible = true;
                                                        fieldItem.isHidden = true;
                                                    }
                                                    if (origField.comment.Contains("<WritebackModifiedDateTime>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackModifiedDateTime>*/";
                                                        fieldItem.visible = true;
                                                        fieldItem.isHidden = true;
                                                    }


                                                    //user modified
                                                    if (origField.comment.Contains("<WritebackUserModified>"))
                                                    {
                                                        fieldItem.sqlFieldName += " /*<WritebackUserModified>*/";
                                                        fieldItem.visible = true;
                                                        fieldItem.isHidden = true;
                                                    }

                                                }
                                            }

                                            //lookup auto add
                                            if (origField.comment.Contains("<WritebackFilterDriver>") ||
                                                origField.behaviour.filter.mandatory == FilterMandatory.Always ||
                                                origField.behaviour.filter.mandatory == FilterMandatory.Always ||
                                                origField.behaviour.filter.mandatory == FilterMandatory.Always)
                                            {
                                                // Driver detection sits outside the comment block. A
                                                // field whose filter setting is mandatory Always
                                                // therefore becomes a driver even when its comment
                                                // is empty. <WritebackFilterDriverIgnore> blocks
                                                // both the tag and lookupAutoAdd, so a driver that
                                                // opts out does not turn on filter targets for later
                                                // fields.
                                                if (!origField.comment.Contains("<WritebackFilterDriverIgnore>"))
                                                {
                                                    fieldItem.sqlFieldName += " /*<WritebackFilterDriver>*/";
                                                    lookupAutoAdd = true;
                                                }
                                            }

                                            // A later field becomes a filter target when its
                                            // lookup is a table lookup (main or primary table lookups
                                            // included), unless it opts out with
                                            // <WritebackFilterTargetIgnore>.
                                            if (lookupAutoAdd && origField.lookup != null && !origField.comment.Contains("<WritebackFilterTargetIgnore>"))
                                            {
                                                if (origField.lookup.category == ItemLookupCategory.Lookup)
                                                {
                                                    // lookupAutoAdd is set just above, so a driver field
                                                    // that is itself a table lookup also receives the
                                                    // target tag.
                                                    fieldItem.sqlFieldName += " /*<WritebackFilterTarget>*/";
                                                }
                                            }

                                            //rawfield or lookup
                                            bool fieldLookupID = false;

                                            // A field counts as a lookup when both lookup links
                                            // are set and either it carries its own linkID or
                                            // another field's lookup points at the same link.
                                            // Without its own linkID, a lookup-ID field with that
                                            // linkID must also exist.
                                            if (!origField.lookup.linkID.Equals(Guid.Empty) && !origField.lookup.link2ID.Equals(Guid.Empty))
                                            {
                                                //check that there are no other previous lookups with that name
                                                //go through and see if we have anything...
                                                if (!origField.linkID.Equals(Guid.Empty))
                                                {
                                                    fieldLookupID = true;
                                                }
                                                else
                                                {
                                                    // This scan looks for another plain field whose
                                                    // lookup link2ID equals either of this field's
                                                    // lookup links. It only decides whether the stricter
                                                    // scan below runs; its result is then reset. A field
                                                    // without its own linkID therefore ends up as a
                                                    // lookup only when that second scan also succeeds.
                                                    foreach (Item field in tableWB.field.items)
                                                    {
                                                        if (field.category == galrarix.Schema.Field.Category.Field)
                                                        {
                                                            if (!field.ID.Equals(origField.ID))
                                                            {
                                                                if (field.lookup != null)
                                                                {
                                                                    if (field.lookup.link2ID.Equals(origField.lookup.linkID) ||
                                                                        field.lookup.link2ID.Equals(origField.lookup.link2ID))
                                                                    {
                                                                        fieldLookupID = true;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (fieldLookupID &&
                                                origField.linkID.Equals(Guid.Empty))
                                            {
                                                //check that there is no field lookup with the same ID
                                                fieldLookupID = false;

                                                // Here the other field must carry this field's
                                                // lookup linkID as its own linkID, which makes that
                                                // other field the lookup-ID column. In both scans,
                                                // fields of other categories and the field itself
                                                // are ignored.
                                                foreach (Item field in tableWB.field.items)
                                                {
                                                    if (field.category == galrarix.Schema.Field.Category.Field)
                                                    {
                                                        if (!field.ID.Equals(origField.ID))
                                                        {
                                                            if (field.linkID.Equals(origField.lookup.linkID))
                                                            {
                                                                fieldLookupID = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            Table.Item tableLink;
                                            bool lookupHandled = false;
                                            // Older lookup style: the field is replaced by the
                                            // target table field named by link2ID. fieldOriginal
                                            // keeps the source field so it can be restored and
                                            // written back.
                                            if (fieldLookupID &&
                                                product.table.FindID(origField.lookup.linkID, out tableLink))
                                            {
                                                // valueSetText stays empty unless the displayed
                                                // field is swapped for the second link-list entry.
                                                // In that case it keeps the source description, so
                                                // the form label does not change.
                                                Item field1Item = null;
                                                string valueSetText = "";
                                                // If link2ID names no field in the link table,
                                                // lookupHandled stays false and the newer lookup
                                                // style below gets its chance, even though the older
                                                // style's conditions were met.
                                                if (tableLink.field.FindID(origField.lookup.link2ID, out field1Item))
                                                {
                                                    // Setting lookupHandled as soon as the target field
                                                    // exists commits this field to the older style, so
                                                    // the newer style below is not tried for it,
                                                    // whatever the result of the steps that follow.
                                                    lookupHandled = true;

                                                    //set as start field
                                                    string valueLookup = field1Item.sql.name;

                                                    // The first entry of the target field's link list
                                                    // decides the column returned by the validation
                                                    // query. The second entry replaces the displayed
                                                    // field when [HintDescForWriteBack] is set, or when
                                                    // the field is an identity without
                                                    // [HintColumn1ForWriteBack]. The description of the
                                                    // source field is kept in that case.
                                                    if (field1Item.lookup.linkList != null &&
                                                        field1Item.lookup.linkList.items.Count > 0)
                                                    {
                                                        // valueLookup is parsed here after the resolver's
                                                        // field has moved to the link-list field, while the
                                                        // resolver's table is still the source table. It is
                                                        // parsed a second time below, after the table has
                                                        // moved to the link table.
                                                        if (tableLink.field.FindID(field1Item.lookup.linkList.items[0].ID, out lookupField))
                                                        {
                                                            resolver._fieldItem = lookupField;
                                                            valueLookup = lookupField.sql.name;
                                                            resolver.Parse(ref valueLookup);

                                                            // A full-list tag on the first link-list field is
                                                            // copied to the item unless the item already carries
                                                            // one. The Contains test leaves out the leading
                                                            // space that the earlier appends add, so it also
                                                            // detects tags appended by the comment pass.
                                                            if (lookupField.comment.Contains("<WritebackAlwaysFullList>") &&
                                                                !fieldItem.sqlFieldName.Contains("/*<WritebackAlwaysFullList>*/"))
                                                            {
                                                                fieldItem.sqlFieldName += "/*<WritebackAlwaysFullList>*/";
                                                            }
                                                        }

                                                        //search for "HintDescForWriteBack" in item lookup parameter list
                                                        if (field1Item.lookup.linkList.items.Count >= 2 && origField.lookup != null)
                                                        {
                                                            // A null parmList is replaced with an empty string
                                                            // on the schema object itself. The change therefore
                                                            // stays on origField beyond this call, and both
                                                            // Contains tests can run.
                                                            if (origField.lookup.parmList == null) { origField.lookup.parmList = ""; }
                                                            if (origField.lookup.parmList.Contains("[HintDescForWriteBack]"))
                                                            {
                                                                if (tableLink.field.FindID(field1Item.lookup.linkList.items[1].ID, out lookupField))
                                                                {
                                                                    valueSetText = fieldItem.description;

                                                                    field1Item = new galrarix.Schema.Field.Item();
                                                                    field1Item = lookupField;
                                                                }
                                                            }
                                                            else
                                                                if (resolver._fieldItem.sql.isIdentity &&
                                                                    !origField.lookup.parmList.Contains("[HintColumn1ForWriteBack]"))
                                                            {
                                                                //force override of identity columns to load target of the lookup
                                                                //as otherwise the displayed id will be the target's id
                                                                if (tableLink.field.FindID(field1Item.lookup.linkList.items[1].ID, out lookupField))
                                                                {
                                                                    // This branch tests the resolver's current field
                                                                    // rather than field1Item. That field is the first
                                                                    // link-list field when it was found above, and
                                                                    // otherwise it is still the source field. If it is
                                                                    // an identity column and [HintColumn1ForWriteBack]
                                                                    // is absent, the second link-list field is
                                                                    // displayed.
                                                                    valueSetText = fieldItem.description;

                                                                    field1Item = new galrarix.Schema.Field.Item();
                                                                    field1Item = lookupField;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    //set original
                                                    resolver._tableItem = tableLink;
                                                    // With _tableItem now set to the link table,
                                                    // valueLookup is resolved again. The result is the
                                                    // column that the validation query selects.
                                                    resolver.Parse(ref valueLookup);

                                                    //transfer target field
                                                    fieldOriginal = fieldItem.Clone();

                                                    //store_lookup
                                                    string storeDescription = fieldItem.validationBuffer;
                                                    // validationBuffer and validationMethod are saved
                                                    // here because the transfer replaces them. They are
                                                    // put back only when the source had a non-empty
                                                    // buffer, so an empty source buffer lets the
                                                    // target's settings stand.
                                                    FilterValidationMethod storeMethod = fieldItem.validationMethod;

                                                    _DisplayFieldTransfer(resolver, ref fieldItem, field1Item);

                                                    //restore_lookup
                                                    if (storeDescription.Length > 0)
                                                    {
                                                        fieldItem.validationBuffer = storeDescription;
                                                        fieldItem.validationMethod = storeMethod;
                                                    }
                                                    if (valueSetText.Length > 0)
                                                    {
                                                        fieldItem.description = valueSetText;
                                                    }

                                                    //codepath
                                                    fieldItem.codePath = "/" + tableLink.code + fieldItem.codePath;
                                                    if (!origField.linkID.Equals(Guid.Empty))
                                                    {
                                                        fieldItem.isWritebackField = false;
                                                        // When the source has its own linkID, the source is
                                                        // itself the lookup-ID column. The item is then not
                                                        // written back, and it is tagged to skip the field
                                                        // join.
                                                        fieldItem.sqlFieldName += " /*<WritebackSkipFieldJoin>*/";
                                                    }

                                                    //search for the next node as this is a lookup field
                                                    //and it has a *fieldname
                                                    //decompose as parent target
                                                    for (int i = 0; i < nodes.Count - 1; i++)
                                                    {
                                                        if (nodes[i].category == Hierarchy.Category.Field && nodes[i].field != null &&
                                                            nodes[i].field.item != null && nodes[i].field.item.ID.Equals(origField.ID))
                                                        {
                                                            if (nodes[i + 1].category == Hierarchy.Category.Field && nodes[i + 1].field != null &&
                                                                nodes[i + 1].field.item != null && nodes[i + 1].field.item.category == galrarix.Schema.Field.Category.Field)
                                                            {
                                                                lookupField = nodes[i + 1].field.item;
                                                                if (lookupField.code.Length > 0)
                                                                {
                                                                    fieldItem.codePath = "/" + tableLink.code + "*" + lookupField.code + "/" + field1Item.code;
                                                                }
                                                                break;
                                                            }
                                                            else if ((i + 2) < nodes.Count &&
                                                                nodes[i + 2].category == Hierarchy.Category.Field &&
                                                                nodes[i + 2].field != null && nodes[i + 2].field.item != null &&
                                                                nodes[i + 2].field.item.category == galrarix.Schema.Field.Category.Field)
                                                            {
                                                                lookupField = nodes[i + 2].field.item;
                                                                if (lookupField.code.Length > 0)
                                                                {
                                                                    fieldItem.codePath = "/" + tableLink.code + "*" + lookupField.code + "/" + field1Item.code;
                                                                }
                                                                break;
                                                            }
                                                            break;
                                                        }
                                                    }

                                                    //set valid table
                                                    string validTableName = tableLink.sql.name;

                                                    resolver.Parse(ref validTableName);
                                                    // A table source written as a bracketed subquery
                                                    // gets the alias XXX on a new line, so that it can
                                                    // be used after "from".
                                                    if (galrarix.Library.Strings.GroomWhiteSpace(validTableName).StartsWith("(") &&
                                                        galrarix.Library.Strings.GroomWhiteSpace(validTableName).EndsWith(")"))
                                                    {
                                                        //brackets - new design (not table XXX)
                                                        validTableName += "\r\nXXX";
                                                    }

                                                    fieldItem.sqlValidTableName = validTableName;

                                                    // Unique or identity keys select the lookup value
                                                    // directly. Otherwise max() is used, so a value
                                                    // matching several rows still returns one row.
                                                    if (fieldItem.isUnique || fieldItem.isIdentity)
                                                    {
                                                        fieldItem.sqlValidValueCheck = "select " + valueLookup + " from " + validTableName + " where " + fieldItem.sqlFieldName + " = {_fieldValue}";
                                                    }
                                                    else
                                                    {
                                                        fieldItem.sqlValidValueCheck = "select maX(" + valueLookup + ") from " + validTableName + " where " + fieldItem.sqlFieldName + " = {_fieldValue}";
                                                    }
                                                    // Any {_Table.Alias} token in the built query
                                                    // becomes the parsed table name, so that the query
                                                    // refers to the table it selects from.
                                                    fieldItem.sqlValidValueCheck = fieldItem.sqlValidValueCheck.Replace("{_Table.Alias}", validTableName);

                                                    // CustomValidateSQLCheck receives the source field,
                                                    // not the target field, together with the query by
                                                    // ref. It can therefore adjust the query according
                                                    // to the source field's settings.
                                                    CustomValidateSQLCheck(origField, resolver, ref fieldItem.sqlValidValueCheck);

                                                    // realFieldItem links the display item back to the
                                                    // source clone. The tab grouping and the
                                                    // duplicate-name pass after the loop use it to tell
                                                    // lookup items from plain ones. joinDescription
                                                    // starts as the link table's description.
                                                    fieldItem.realFieldItem = fieldOriginal;
                                                    fieldItem.lookupParams = fieldOriginal.lookupParams;
                                                    fieldItem.joinDescription = tableLink.description.getText(resolver);

                                                    fieldItem.joinDescription = fieldItem.joinDescription.Replace("{_Join.Table.Description}",
                                                                                                                                                tableLink.description.getText(resolver));

                                                    //display || edit (control line)
                                                    fieldItem.isUnique = fieldOriginal.isUnique;
                                                    fieldItem.isMandatory = fieldOriginal.isMandatory;
                                                    fieldItem.visible = fieldOriginal.visible;
                                                    fieldItem.isNullable = fieldOriginal.isNullable;
                                                    fieldItem.isReadyOnly = fieldOriginal.isReadyOnly;

                                                    //not in lookup fied
                                                    if (useThisDescriptionExt)
                                                    {
                                                        fieldItem.description = fieldOriginal.description;
                                                        fieldItem.descriptionExt = fieldOriginal.descriptionExt;

                                                        //if lookup field is valid for display (ie there is a default value )
                                                        //but the original lookup field is not valid for display...            
                                                        if (!fieldItem.visible && !fieldItem.isNullable && fieldOriginal.defaultValue.Length == 0 &&
                                                            fieldItem.defaultValue.Length > 0)
                                                        {
                                                            //keep old default value
                                                        }
                                                        else
                                                        {
                                                            // The source default overwrites the target's default
                                                            // unless the item is hidden, not nullable, the
                                                            // source has no default and the target has one. For
                                                            // example, a hidden non-nullable lookup with an
                                                            // empty source default and a target default of "N"
                                                            // keeps "N". If it were visible, it would take the
                                                            // empty source default instead.
                                                            fieldItem.defaultValue = fieldOriginal.defaultValue;
                                                        }
                                                    }

                                                    //end of scoping brackets
                                                }
                                            }
                                            // Newer lookup style, used only when the older style
                                            // did not apply: the node directly after this field
                                            // must be a writeback-enabled lookup-ID field. A
                                            // field-validate tag can narrow the target fields to
                                            // the one named by link2ID.
                                            if (!lookupHandled)
                                            {
                                                // The next node is read by its position, not
                                                // searched for as in the older style, so the
                                                // lookup-ID field must sit directly after this field
                                                // in the hierarchy. That node has not been visited
                                                // yet in this pass, so its item is present only when
                                                // the node already held it.
                                                if (nodepos + 1 < nodes.Count && nodes[nodepos + 1].category == Hierarchy.Category.Field && nodes[nodepos + 1].field.item != null)
                                                {
                                                    //new lookup method
                                                    lookupField = nodes[nodepos + 1].field.item;
                                                    Table.Item tableTarget;
                                                    // The following node must be a plain,
                                                    // writeback-enabled field whose linkID names a table
                                                    // of this product. Otherwise no rewrite happens, and
                                                    // the source field is added unchanged.
                                                    if (lookupField.category == galrarix.Schema.Field.Category.Field &&
                                                        lookupField.behaviour.allowWriteBack &&
                                                        product.table.FindID(lookupField.linkID, out tableTarget))
                                                    {
                                                        bool targetFieldsection = false;
                                                        Guid targetFieldSection = Guid.Empty;
                                                        Item targetFieldItem;
                                                        if (origField.lookup != null && origField.lookup.category == ItemLookupCategory.Lookup &&
                                                            !origField.lookup.link2ID.Equals(Guid.Empty) &&
                                                            origField.comment.Contains("[<WritebackFieldValidate:") &&
                                                            tableTarget.field.FindID(origField.lookup.link2ID, out targetFieldItem))
                                                        {
                                                            // Narrowing needs all four conditions to hold: a
                                                            // table lookup, a non-empty link2ID, a
                                                            // field-validate tag written with its leading '[',
                                                            // and a field in the target table that matches
                                                            // link2ID.
                                                            targetFieldsection = true;
                                                            targetFieldSection = targetFieldItem.ID;
                                                        }

                                                        string sqlFieldIDName = "";
                                                        // The first identity column of the target, or
                                                        // failing that the first non-identity column,
                                                        // supplies the validation value. The first
                                                        // non-identity column becomes the displayed field,
                                                        // and the loop stops there.
                                                        foreach (Item fieldTarget in tableTarget.field.items)
                                                        {
                                                            // For example, with target fields ID (identity),
                                                            // CODE and NAME, the query selects ID and CODE is
                                                            // displayed. With only CODE and NAME, CODE serves
                                                            // for both. When narrowing leaves a single identity
                                                            // field, no non-identity field matches, nothing is
                                                            // transferred, and the source field is added as it
                                                            // is.
                                                            if (!targetFieldsection || targetFieldSection.Equals(fieldTarget.ID))
                                                            {
                                                                if (fieldTarget.sql.isIdentity && sqlFieldIDName.Length == 0)
                                                                {
                                                                    // The first identity column reached supplies the
                                                                    // validation value. The test for an empty name stops
                                                                    // a later identity column from replacing it.
                                                                    sqlFieldIDName = fieldTarget.sql.name;
                                                                    resolver._fieldItem = fieldTarget;
                                                                    resolver.Parse(ref sqlFieldIDName);
                                                                }
                                                                if (!fieldTarget.sql.isIdentity)
                                                                {
                                                                    if (sqlFieldIDName.Length == 0)
                                                                    {
                                                                        sqlFieldIDName = fieldTarget.sql.name;
                                                                        resolver._fieldItem = fieldTarget;
                                                                        resolver.Parse(ref sqlFieldIDName);
                                                                    }

                                                                    // The clone is made inside the loop, just before the
                                                                    // transfer, so fieldOriginal holds the source field
                                                                    // with its tags. The break at the end of this block
                                                                    // makes the clone and transfer happen only once.
                                                                    fieldOriginal = fieldItem.Clone();

                                                                    resolver._tableItem = tableTarget;
                                                                    _DisplayFieldTransfer(resolver, ref fieldItem, fieldTarget);

                                                                    // The path rules match the older style, but here the
                                                                    // lookup-ID field is always the following node. A
                                                                    // code on that node therefore gives a path such as
                                                                    // "/TGT*LKPID/CODE" directly.
                                                                    fieldItem.codePath = "/" + tableTarget.code + fieldItem.codePath;
                                                                    if (lookupField.code.Length > 0)
                                                                    {
                                                                        fieldItem.codePath = "/" + tableTarget.code + "*" + lookupField.code + "/" + fieldTarget.code;
                                                                    }

                                                                    //set valid table
                                                                    string validTableName = tableTarget.sql.name;

                                                                    resolver.Parse(ref validTableName);
                                                                    if (galrarix.Library.Strings.GroomWhiteSpace(validTableName).StartsWith("(") &&
                                                                        galrarix.Library.Strings.GroomWhiteSpace(validTableName).EndsWith(")"))
                                                                    {
                                                                        //brackets - new design (not table XXX)
                                                                        validTableName += "\r\nXXX";
                                                                    }

                                                                    fieldItem.sqlValidTableName = validTableName;

                                                                    // Only isUnique selects the direct form in this
                                                                    // style. The older style also accepts isIdentity at
                                                                    // this point.
                                                                    if (fieldItem.isUnique)
                                                                    {
                                                                        fieldItem.sqlValidValueCheck = "select " + sqlFieldIDName + " from " + validTableName +
                                                                            " where " + fieldItem.sqlFieldName + " = {_fieldValue}";
                                                                    }
                                                                    else
                                                                    {
                                                                        fieldItem.sqlValidValueCheck = "select maX(" + sqlFieldIDName + ") from " + validTableName +
                                                                            " where " + fieldItem.sqlFieldName + " = {_fieldValue}";
                                                                    }
                                                                    fieldItem.sqlValidValueCheck = fieldItem.sqlValidValueCheck.Replace("{_Table.Alias}", validTableName);

                                                                    //custom validation check - for behaviour.filter.validate
                                                                    CustomValidateSQLCheck(origField, resolver, ref fieldItem.sqlValidValueCheck);

                                                                    fieldItem.realFieldItem = fieldOriginal;

                                                                    fieldItem.lookupParams = fieldOriginal.lookupParams;
                                                                    // joinDescription starts from the lookup-ID field's
                                                                    // description rather than the target table's. A
                                                                    // {_Join.Table.Description} token in it is replaced
                                                                    // with the target table's description, so a label
                                                                    // can combine both.
                                                                    fieldItem.joinDescription = lookupField.description.getText(resolver);

                                                                    fieldItem.joinDescription = fieldItem.joinDescription.Replace("{_Join.Table.Description}",
                                                                                tableTarget.description.getText(resolver));

                                                                    //display || edit (control line)
                                                                    fieldItem.isUnique = fieldOriginal.isUnique;
                                                                    // The source control flags are restored as in the
                                                                    // older style, and isIdentity again keeps the
                                                                    // target's value.
                                                                    fieldItem.isMandatory = fieldOriginal.isMandatory;
                                                                    fieldItem.visible = fieldOriginal.visible;
                                                                    fieldItem.isNullable = fieldOriginal.isNullable;
                                                                    fieldItem.isReadyOnly = fieldOriginal.isReadyOnly;

                                                                    //not in lookup fied
                                                                    if (useThisDescriptionExt)
                                                                    {
                                                                        // Unlike the older style, this style does not
                                                                        // restore the default value, so the target field's
                                                                        // default stays.
                                                                        fieldItem.description = fieldOriginal.description;
                                                                        fieldItem.descriptionExt = fieldOriginal.descriptionExt;
                                                                    }

                                                                    break; //field loop
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                            }

                                            //id s/b always visible unless identity field
                                            if (fieldItem.realFieldItem != null && fieldItem.isIdentity == false)
                                            {
                                                // This block runs for every item rewritten onto a
                                                // lookup target whose target field is not an
                                                // identity column. A default is inherited from the
                                                // source only when the item has none. "<ALL>" and
                                                // sequence expressions are not copied, so a source
                                                // default of "SEQ.NEXTVAL" leaves the item's default
                                                // empty.
                                                if (fieldItem.defaultValue.Length == 0 &&
                                                    fieldItem.realFieldItem.defaultValue.Length > 0 &&
                                                    !fieldItem.realFieldItem.defaultValue.Trim().Equals("<ALL>") &&
                                                    !fieldItem.realFieldItem.defaultValue.ToLower().Contains(".nextval")
                                                    )
                                                {
                                                    fieldItem.defaultValue = fieldItem.realFieldItem.defaultValue;
                                                }

                                                //metadata
                                                string xParseTag, xParseText;
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<TagMeta:") &&
                                                    galrarix.Library.Strings.FindBlock("<TagMeta:", "_/>", ref fieldItem.realFieldItem.sqlFieldName, out xParseText, out xParseTag))
                                                {
                                                    fieldItem.realFieldItem.sqlFieldName += " /*" + xParseText + "*/";
                                                }

                                                // The source's tag comments, kept on
                                                // realFieldItem.sqlFieldName by the clone, are
                                                // copied onto the display item so that the rewritten
                                                // lookup keeps its filter and control hints. Only
                                                // the tags tested in this block carry over. Others,
                                                // such as the tab, frame, section, width, format,
                                                // file and password tags, stay on realFieldItem
                                                // only.
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackFilterDriver>")) { fieldItem.sqlFieldName += " /*<WritebackFilterDriver>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackFilterTarget>")) { fieldItem.sqlFieldName += " /*<WritebackFilterTarget>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackFilterPrompt>")) { fieldItem.sqlFieldName += " /*<WritebackFilterPrompt>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackFilterSingle>")) { fieldItem.sqlFieldName += " /*<WritebackFilterSingle>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackFilterDropdown>")) { fieldItem.sqlFieldName += " /*<WritebackFilterDropdown>*/"; }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<ReportFilter>")) { fieldItem.sqlFieldName += " /*<ReportFilter>*/"; }

                                                //allow mulitple fields to write to the same column - needed for conditional lookups
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackColPos1>"))
                                                {
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(" /*<WritebackColPos1>*/", "")
                                                        .Replace(" /*<WritebackColPos2>*/", "")
                                                        .Replace(" /*<WritebackColPos3>*/", "")
                                                        .Replace(" /*<WritebackColPos4>*/", "") + " /*<WritebackColPos1>*/";
                                                }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackColPos2>"))
                                                {
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(" /*<WritebackColPos1>*/", "")
                                                        .Replace(" /*<WritebackColPos2>*/", "")
                                                        .Replace(" /*<WritebackColPos3>*/", "")
                                                        .Replace(" /*<WritebackColPos4>*/", "") + " /*<WritebackColPos2>*/";
                                                }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackColPos3>"))
                                                {
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(" /*<WritebackColPos1>*/", "")
                                                        .Replace(" /*<WritebackColPos2>*/", "")
                                                        .Replace(" /*<WritebackColPos3>*/", "")
                                                        .Replace(" /*<WritebackColPos4>*/", "") + " /*<WritebackColPos3>*/";
                                                }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackColPos4>"))
                                                {
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(" /*<WritebackColPos1>*/", "")
                                                        .Replace(" /*<WritebackColPos2>*/", "")
                                                        .Replace(" /*<WritebackColPos3>*/", "")
                                                        .Replace(" /*<WritebackColPos4>*/", "") + " /*<WritebackColPos4>*/";
                                                }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackDropdownList>")) { fieldItem.sqlFieldName += " /*<WritebackDropdownList>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackDropdownListSearch>")) { fieldItem.sqlFieldName += " /*<WritebackDropdownListSearch>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackLookupDescr>")) { fieldItem.sqlFieldName += " /*<WritebackLookupDescr>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<LookupWildCard>")) { fieldItem.sqlFieldName += " /*<LookupWildCard>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackCodeDescr>")) { fieldItem.sqlFieldName += " /*<WritebackCodeDescr>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackAlwaysFullList>")) { fieldItem.sqlFieldName += " /*<WritebackAlwaysFullList>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackRadioList>")) { fieldItem.sqlFieldName += " /*<WritebackRadioList>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackCheckBox>")) { fieldItem.sqlFieldName += " /*<WritebackCheckBox>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackMultiCheckbox>")) { fieldItem.sqlFieldName += " /*<WritebackMultiCheckbox>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackUseCode>")) { fieldItem.sqlFieldName += " /*<WritebackUseCode>*/"; }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackOrientateVert>")) { fieldItem.sqlFieldName += " /*<WritebackOrientateVert>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackOrientateHorz>")) { fieldItem.sqlFieldName += " /*<WritebackOrientateHorz>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackMultiSelect>")) { fieldItem.sqlFieldName += " /*<WritebackMultiSelect>*/"; }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackHideLookup>")) { fieldItem.sqlFieldName += " /*<WritebackHideLookup>*/"; }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackQueryBuilder>")) { fieldItem.sqlFieldName += " /*<WritebackQueryBuilder>*/"; }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackColorHtml>")) { fieldItem.sqlFieldName += " /*<WritebackColorHtml>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackColorHtmlBasic>")) { fieldItem.sqlFieldName += " /*<WritebackColorHtmlBasic>*/"; }

                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackGeoPointJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoPointJson>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackGeoLineJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoLineJson>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackGeoPolygonJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoPolygonJson>*/"; }
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackGeoPolylineJson>")) { fieldItem.sqlFieldName += " /*<WritebackGeoPolylineJson>*/"; }

                                                //calc field
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackCalc>")) { fieldItem.sqlFieldName += " /*<WritebackCalc>*/"; }

                                                string xCommentTag, xCommentText;
                                                // Calculation, hint and allowed-character blocks
                                                // taken from the source field replace any block of
                                                // the same kind that the transfer put on the target.
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackCalcColor:") &&
                                                    Strings.FindBlock("/*<WritebackCalcColor:", "/>*/", ref fieldItem.realFieldItem.sqlFieldName, out xCommentTag, out xCommentText))
                                                {
                                                    string calcBlock = " " + xCommentTag;

                                                    if (Strings.FindBlock("/*<WritebackCalcColor:", "/>*/", ref fieldItem.sqlFieldName, out xCommentTag, out xCommentText))
                                                    {
                                                        fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(xCommentTag, "");
                                                    }
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName + calcBlock;
                                                }

                                                string xCommentTag2;
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackCalcCustom:") &&
                                                    Strings.FindBlock("/*<WritebackCalcCustom:", "/>*/", ref fieldItem.realFieldItem.sqlFieldName, out xCommentTag2, out xCommentText))
                                                {
                                                    // The encoded custom calculation is moved as one
                                                    // whole block, so any calculation the target brought
                                                    // with it is dropped in favour of the source's.
                                                    string calcBlock = " " + xCommentTag2;

                                                    if (Strings.FindBlock("/*<WritebackCalcCustom:", "/>*/", ref fieldItem.sqlFieldName, out xCommentTag2, out xCommentText))
                                                    {
                                                        fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(xCommentTag2, "");
                                                    }
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName + calcBlock;
                                                }

                                                string xCommentTag3, xCommentText3;
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackHintEnter:") &&
                                                    Strings.FindBlock("/*<WritebackHintEnter:", "/>*/", ref fieldItem.realFieldItem.sqlFieldName, out xCommentTag3, out xCommentText3))
                                                {
                                                    string calcBlock = " " + xCommentTag3;

                                                    if (Strings.FindBlock("/*<WritebackHintEnter:", "/>*/", ref fieldItem.sqlFieldName, out xCommentTag3, out xCommentText3))
                                                    {
                                                        fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(xCommentTag3, "");
                                                    }
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName + calcBlock;
                                                }

                                                string xCommentTag4, xCommentText4;
                                                if (fieldItem.realFieldItem.sqlFieldName.Contains("<WritebackAllowChars:") &&
                                                    Strings.FindBlock("/*<WritebackAllowChars:", "/>*/", ref fieldItem.realFieldItem.sqlFieldName, out xCommentTag4, out xCommentText4))
                                                {
                                                    // Allowed-character blocks follow the same replace
                                                    // rule. The comment pass appended them unparsed, so
                                                    // the copied block holds the text exactly as written
                                                    // in the source comment.
                                                    string calcBlock = " " + xCommentTag4;

                                                    if (Strings.FindBlock("/*<WritebackAllowChars:", "/>*/", ref fieldItem.sqlFieldName, out xCommentTag4, out xCommentText4))
                                                    {
                                                        fieldItem.sqlFieldName = fieldItem.sqlFieldName.Replace(xCommentTag4, "");
                                                    }
                                                    fieldItem.sqlFieldName = fieldItem.sqlFieldName + calcBlock;
                                                }
                                            }

                                            // Plain items and rewritten lookup items are both
                                            // added here. The flags restored from the source never
                                            // remove an item, so a lookup whose source is not
                                            // visible is still listed.
                                            displayList.Add(fieldItem);
                                        }
                                    }

                                    break;
                            }
                            break;
                    }
                }

                trace += "unqiue key driver\r\n";

                //if only 1 unique non identity field set this to driver to facilitate editing || enter
                int uniqueKeyEditableCount = 0;
                // These counts cover only displayList.items, so options are excluded.
                // uniqueKeyAllCount includes identity fields, while uniqueKeyEditableCount does
                // not.
                int uniqueKeyAllCount = 0;

                foreach (DisplayItem item in displayList.items)
                {
                    if (item.visible && item.isUnique)
                    {
                        uniqueKeyAllCount++;

                        if (!item.isIdentity)
                        {
                            uniqueKeyEditableCount++;
                        }
                    }
                }

                // Only when exactly one visible, unique, non-identity field exists is it marked as
                // the unique driver, so the record can be entered and edited through that key.
                // With two or more such fields none is marked.
                if (uniqueKeyEditableCount == 1)
                {
                    //exactly 1: visible
                    foreach (DisplayItem item in displayList.items)
                    {
                        if (item.visible && item.isUnique && !item.isIdentity)
                        {
                            item.isUniqueDriver = true;
                            break;
                        }
                    }
                }
                // uniqueKeyCount counts visible unique fields, identity fields included. It is
                // taken before the hidden-field pass below.
                displayList.uniqueKeyCount = uniqueKeyAllCount;

                trace += "unqiue key driver not visible\r\n";
                //if no unique non identity field
                uniqueKeyEditableCount = 0;
                // The counter is reused for hidden unique fields that are not identities. As in
                // the visible pass, a driver is marked only when exactly one such field exists.
                foreach (DisplayItem item in displayList.items)
                {
                    if (item.visible == false && item.isIdentity == false && item.isUnique)
                    {
                        uniqueKeyEditableCount++;
                    }
                }
                if (uniqueKeyEditableCount == 1)
                {
                    //exactly 1:hidden
                    foreach (DisplayItem item in displayList.items)
                    {
                        if (item.visible == false && item.isUnique && item.isIdentity == false)
                        {
                            item.isUniqueDriver = true;
                            break;
                        }
                    }
                }

                //Apply Tab Group
                if (foldersPresent)
                {
                    trace += "foldersPresent\r\n";
                    // Groups come from the top-level hierarchy nodes and from each folder's direct
                    // children. A child folder is passed over by the member test, so fields inside
                    // nested folders are not grouped by this pass.
                    foreach (Node node in tableWB.field.hierarchy.nodes)
                    {
                        if (node.category == Hierarchy.Category.Folder)
                        {
                            if (node.nodes.Count > 0)
                            {
                                // The group name is the folder's description, resolved with the
                                // resolver. If it is empty, the member loop ends at once, so that
                                // folder applies neither a group nor a tab.
                                string groupDescription = node.folder.description.getText(resolver);
                                string groupDescriptionTab = "";

                                string xCommentTag, xCommentText;
                                // A folder comment with <WritebackTab:/> turns the folder into a
                                // tab. An empty tag text uses the folder description as the tab
                                // caption, and any other text is used as the caption after
                                // trimming.
                                if (node.folder.comment.Contains("<WritebackTab:") && Strings.FindBlock("<WritebackTab:", "/>", ref node.folder.comment, out xCommentTag, out xCommentText))
                                {
                                    // For example, "<WritebackTab:/>" on a folder described as
                                    // "Address" gives the caption "Address", while "<WritebackTab:
                                    // Billing />" gives "Billing".
                                    if (xCommentText.Trim().Length == 0)
                                    {
                                        groupDescriptionTab = groupDescription;
                                    }
                                    else
                                    {
                                        groupDescriptionTab = xCommentText.Trim();
                                    }
                                }

                                foreach (Node nodeItem in node.nodes)
                                {
                                    // An empty groupDescription stops the member loop. It is
                                    // cleared after a tab tag has been written, so only the first
                                    // matching field in a tab folder receives the tag.
                                    if (groupDescription.Length == 0) { break; }

                                    if (nodeItem.category != Hierarchy.Category.Folder && nodeItem.field != null)
                                    {
                                        Guid originalFieldID = nodeItem.field.item.ID;

                                        foreach (DisplayItem item in displayList.items)
                                        {
                                            // Only items not yet assigned to a group are
                                            // considered, so a field listed in several folders
                                            // keeps the first group it was given. Lookup items are
                                            // matched through realFieldItem because their own ID
                                            // belongs to the target field.
                                            if (item.groupDescription.Length == 0)
                                            {
                                                if (item.ID.Equals(originalFieldID))
                                                {
                                                    if (groupDescriptionTab.Length > 0)
                                                    {
                                                        // A tab tag is added to the item's name, and
                                                        // groupDescription is left empty. Items in tab
                                                        // folders therefore stay ungrouped and can still be
                                                        // picked up by a later, ordinary folder that lists
                                                        // the same field.
                                                        item.sqlFieldName += " /*<WritebackTab:" + groupDescriptionTab + "/>*/";
                                                        groupDescription = "";    //set to outer loop
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // An ordinary folder sets groupDescription, which
                                                        // also makes the item ineligible for any later
                                                        // folder.
                                                        item.groupDescription = groupDescription;
                                                        break;
                                                    }
                                                }
                                                else if (item.realFieldItem != null)
                                                {
                                                    if (item.realFieldItem.ID.Equals(originalFieldID))
                                                    {
                                                        if (groupDescriptionTab.Length > 0)
                                                        {
                                                            item.sqlFieldName += " /*<WritebackTab:" + groupDescriptionTab + "/>*/";
                                                            groupDescription = "";    //set to outer loop
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // The group is also copied onto realFieldItem, so
                                                            // that the original field and its lookup display
                                                            // item stay in the same group.
                                                            item.groupDescription = groupDescription;
                                                            item.realFieldItem.groupDescription = groupDescription;
                                                            break;
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //permission - app
                trace += "top level permission\r\n";
                // topLevelPermission records only the app-level writeback right. When it is false,
                // access is denied at the end unless the user is an admin or a restriction entry
                // matched.
                bool topLevelPermission = true;
                UserSession.Item userSecurity;
                // The session is looked up again on the server rather than taken from the
                // resolver. When it is missing, access is denied here, and the later checks test
                // userSecurity for null before using it.
                if (!_core.server.userSession.FindID(userSessionID, out userSecurity))
                {
                    _SecurityAccessDeniedSet(displayList);
                }
                else
                {
                    UserSession.ProductItem authProd;
                    // The product is matched by its mount ID among the products the session is
                    // authorised for. No match denies access.
                    if (!userSecurity.product.FindMountID(product.mountID, out authProd))
                    {
                        _SecurityAccessDeniedSet(displayList);
                    }
                    else
                    {
                        // These are the runtime product settings of the session's user for this
                        // product. Missing settings, or settings with accessGranted false, deny
                        // access.
                        ProductSettings.Item productSetting = userSecurity.user.productSettings.runtime.Find(authProd);

                        if (productSetting == null)
                        {
                            _SecurityAccessDeniedSet(displayList);
                        }
                        else
                        {
                            if (!productSetting.accessGranted)
                            {
                                _SecurityAccessDeniedSet(displayList);
                            }
                            else
                            {
                                //level 1 permission
                                if (!productSetting.AppPermissions(Types.Product.PermissionsCat.WriteBack))
                                {
                                    //access, but not writeback
                                    //check adjusted below
                                    topLevelPermission = false;
                                }
                                else
                                {
                                    // The web app also needs the WRITEBACK_WEB permission.
                                    if (App.ID == App.AppID.WebApp)
                                    {
                                        //access, but not writeback
                                        if (!productSetting.AppPermissions(Types.Product.PermissionsCat.WriteBack))
                                        {
                                            _SecurityAccessDeniedSet(displayList);
                                        }
                                    }
                                }
                            }
                        }

                        //check account for state values
                        if (displayList.accessGranted && displayList.settings.security.requiresLogon)
                        {
                            object stateVal = null;
                            string allowWritebackText = "";
                            // The key is widened step by step, and the first non-empty value wins.
                            // The keys tried, in order, are: "Wb-Perm-Super:" + value + ":" +
                            // table code, the same prefix with "<ALL>", "Wb-Perm-Table:" + table
                            // code, and "Wb-Perm-Table:<ALL>". For example, with
                            // "Wb-Perm-Table:<ALL>" = "yes" and "Wb-Perm-Table:ORDERS" = "insert",
                            // the ORDERS form gets inserts only.
                            string securityCatergory = "Wb-Perm-";

                            // A failure while reading state values is swallowed. Rights then stay
                            // as they were, and a partly filled allowWritebackText may still be
                            // applied below.
                            try
                            {
                                // The Wb-Perm- state values are consulted only if at least one of
                                // them exists for this product. Users without any keep the rights
                                // that were set earlier.
                                if (authProd.stateValues.FindIsPresentStartsWith(securityCatergory, null))
                                {
                                    // With a super field active, the Wb-Perm-Super prefix also
                                    // carries the super field value taken from the query filter,
                                    // giving a prefix such as "Wb-Perm-Super:" + value + ":".
                                    // Rights can then differ for each value of the super field.
                                    if (product.superField.active)
                                    {
                                        // The super field's value is read from the query's filter
                                        // by the super field's code, so each value of the super
                                        // field gets its own key prefix.
                                        string superFieldValue = queryItem.filter.FindCodePathValue(product.superField.item.code, 0, 0, "");
                                        securityCatergory = "Wb-Perm-Super:" + superFieldValue + ":";

                                        if (authProd.stateValues.FindIsPresentStartsWith(securityCatergory, null))
                                        {
                                            //Wb-Perm-Super:SW:TableName
                                            if (authProd.stateValues.FindCode(securityCatergory + displayList.tableCode, out stateVal) && stateVal != null)
                                            {
                                                allowWritebackText = stateVal.ToString().ToLower().Trim();
                                            }

                                            if (allowWritebackText.Length == 0)
                                            {
                                                if (authProd.stateValues.FindCode(securityCatergory + displayList.tableCode, out stateVal) && stateVal != null)
                                                {
                                                    allowWritebackText = stateVal.ToString().ToLower().Trim();
                                                }
                                            }
                                            //Wb-Perm-Super:SW:<ALL>
                                            if (allowWritebackText.Length == 0)
                                            {
                                                if (authProd.stateValues.FindCode(securityCatergory + "<ALL>", out stateVal) && stateVal != null)
                                                {
                                                    allowWritebackText = stateVal.ToString().ToLower().Trim();
                                                }
                                            }
                                        }
                                    }

                                    if (allowWritebackText.Length == 0)
                                    {
                                        securityCatergory = "Wb-Perm-Table:";

                                        //Wb-Perm-Table:TableName
                                        if (authProd.stateValues.FindCode(securityCatergory + displayList.tableCode, out stateVal) && stateVal != null)
                                        {
                                            allowWritebackText = stateVal.ToString().ToLower();
                                        }

                                        //Wb-Perm-Table:<ALL>
                                        if (allowWritebackText.Length == 0)
                                        {
                                            if (authProd.stateValues.FindCode(securityCatergory + "<ALL>", out stateVal) && stateVal != null)
                                            {
                                                allowWritebackText = stateVal.ToString().ToLower().Trim();
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }

                            // A yes/no value grants or denies the whole table. Any other text is
                            // read as a list of words: each of "delete", "insert" and "update"
                            // that is absent removes that right. For example, "insert,update"
                            // leaves inserts and updates allowed and turns deletes off.
                            if (allowWritebackText != null && allowWritebackText.Length > 0)
                            {
                                allowWritebackText = stateVal.ToString().ToLower();
                                // IsYesNo decides whether the value is a yes/no word. Only a no
                                // denies the whole table; a yes leaves the rights as they were.
                                if (galrarix.Library.Data.IsYesNo(allowWritebackText))
                                {
                                    if (!galrarix.Library.Data.IsYes(allowWritebackText))
                                    {
                                        _SecurityAccessDeniedSet(displayList);
                                        displayList.accessGranted = false;
                                    }
                                }
                                else
                                {
                                    // The words are found by substring, so separators do not
                                    // matter: "insert update" and "insert,update" act alike.
                                    if (!allowWritebackText.ToString().ToLower().Contains("delete")) { displayList.allowDelete = false; }
                                    if (!allowWritebackText.ToString().ToLower().Contains("insert")) { displayList.allowInsert = false; }
                                    if (!allowWritebackText.ToString().ToLower().Contains("update")) { displayList.allowUpdate = false; }
                                }
                            }
                        }
                    }
                }


                //record locking
                if (tableWB != null && tableWB.comment.Contains("<WritebackRecLock:"))
                {
                    try
                    {
                        // The lock condition is the body of the <WritebackRecLock:.../> tag in the
                        // table comment. An error while reading or testing it is logged together
                        // with the raw tag and leaves access unchanged.
                        string lockCondition = tableWB.TagGet("<WritebackRecLock:", "/>", true);
                        bool isAdmin = false;

                        if (userSecurity != null && userSecurity.user != null)
                        {
                            // isAdmin stays false when the session was not found, so such a user
                            // is treated as a non-admin here.
                            isAdmin = userSecurity.user.adminRights;
                        }

                        // The condition is rewritten into the resolver's token form before it is
                        // compared. UserIsAdmin() becomes {_User.IsAdmin}, and "= False" in its
                        // spaced forms becomes "=0", so "UserIsAdmin() = False" ends up as
                        // "{_User.IsAdmin}=0".
                        if (lockCondition.Contains("UserIsAdmin()"))
                        {
                            lockCondition = lockCondition.Replace("UserIsAdmin()", "{_User.IsAdmin}");
                        }

                        if (lockCondition.Contains("False"))
                        {
                            lockCondition = lockCondition.Replace("=False", "=0").Replace(" = False", "=0").Replace("= False", "=0");
                        }

                        // Spaces around '=' after the admin token are removed so that the exact
                        // Equals tests below match hand-written variants.
                        if (lockCondition.Contains("{_User.IsAdmin} =") ||
                            lockCondition.Contains("{_User.IsAdmin}= "))
                        {
                            lockCondition = lockCondition.Replace("{_User.IsAdmin} =", "{_User.IsAdmin}=")
                                                         .Replace("{_User.IsAdmin}= 0", "{_User.IsAdmin}=0");
                        }

                        // Access is denied only when the whole lock condition, once normalised, is
                        // exactly "{_User.IsAdmin}=0" and the user is not an admin. A longer
                        // condition falls through to the later branches.
                        if (!isAdmin && lockCondition.Contains("{_User.IsAdmin}") && lockCondition.Equals("{_User.IsAdmin}=0"))
                        {
                            // A non-admin under the plain admin-only lock is denied here. An admin
                            // fails this test, also fails the exact match below, and falls through
                            // to the general condition test at the end.
                            _SecurityAccessDeniedSet(displayList);
                            displayList.accessGranted = false;

                        }
                        else if (lockCondition.Equals("{_User.IsAdmin}=0 AND {=Perm-AppLevel::IsAdmin^1}=0", StringComparison.OrdinalIgnoreCase))
                        {
                            // The two-part form is resolved and denied only when both tokens come
                            // out as 0, giving "0=0 AND 0=0". If either token resolves to anything
                            // else, the string differs and access is kept. This branch relies on
                            // the resolver, not on isAdmin, for the admin test.
                            resolver.Parse(ref lockCondition);
                            if (!lockCondition.Contains("AND 1=0") && lockCondition.Equals("0=0 AND 0=0", StringComparison.OrdinalIgnoreCase))
                            {
                                _SecurityAccessDeniedSet(displayList);
                                displayList.accessGranted = false;
                            }
                        }
                        else if (!lockCondition.Contains("{/"))
                        {
                            try
                            {
                                // Any other condition without "{/" is evaluated by ParseCondition,
                                // and a true result denies access. Conditions that contain "{/"
                                // are not evaluated here and cause no denial.
                                if (resolver.ParseCondition(lockCondition))
                                {
                                    _SecurityAccessDeniedSet(displayList);
                                    displayList.accessGranted = false;
                                }
                            }
                            catch { }//condition probably too advanced - no op
                        }
                    }
                    catch (Exception ex)
                    {
                        galrarix.Debug.Log.Error("Writeback.GetDisplayList.WritebackRecLock", "Invalid condition to set record locking\r\n" + ex.Message + "\r\n" +
                            tableWB.TagGet("<WritebackRecLock:", "/>", true));
                    }
                }

                trace += "permission\r\n";
                //sudo permission
                bool adminRightsChecked = true;
                try
                {
                    string readonlyList, readonlyTag;
                    // Security restrictions embedded in the table comment are read only for Field
                    // Manager tables of the System product. Each comma-separated entry is parsed
                    // as a GUID and added as a group restriction. Empty entries and entries that
                    // do not parse to a non-empty GUID are skipped.
                    if (displayList.queryItem.productCode.Equals("System") &&
                        displayList.queryItem.tableCode.StartsWith("FM") &&
                        tableWB.comment.Contains("[<WritebackSecurityRestrict:") &&
                        Strings.FindBlock("[<WritebackSecurityRestrict:", ">]", ref tableWB.comment, out readonlyTag, out readonlyList))
                    {
                        // A leading '*' makes the restriction apply to admins as well:
                        // adminRightsChecked becomes false, so the admin exemption in the checks
                        // below no longer applies.
                        if (readonlyList.StartsWith("*"))
                        {
                            // Replace removes every '*' in the list, not only the leading one,
                            // before the list is split on commas.
                            readonlyList = readonlyList.Replace("*", "");
                            adminRightsChecked = false;
                        }

                        foreach (string id in readonlyList.Split(new char[] { ',' }))
                        {
                            if (id.Length == 0) { continue; }
                            Guid idGuid = Data.ValGuid(id);
                            if (idGuid.Equals(Guid.Empty)) { continue; }

                            // Each entry becomes a UserGroup restriction added to the settings'
                            // list, so the checks below apply it together with any restrictions
                            // that were saved with the settings.
                            displayList.settings.security.restrictItems.Add(new SettingsSecurityRestrictItem(SettingsSecurityRestrictItem.Category.UserGroup, idGuid));
                        }
                    }
                }
                catch { }

                // Restrictions matter only for settings that require logon and list at least one
                // restricted group or user. A direct match on the user's group ID or user ID comes
                // first.
                if (displayList.settings.security.requiresLogon &&
                    displayList.settings.security.restrictItems.Count > 0)
                {
                    // foundMatch tells whether any restriction entry applied to this user, either
                    // directly or through a member code. Without a match, a non-admin is denied.
                    bool foundMatch = false;

                    if (userSecurity != null)
                    {
                        //users based permissions
                        foreach (SettingsSecurityRestrictItem itemSet in displayList.settings.security.restrictItems)
                        {
                            //currently only ALL is recognized block by delete, insert, update as is

                            //user access..
                            if (itemSet.ID.Equals(userSecurity.user.groupID) ||
                                itemSet.ID.Equals(userSecurity.user.ID))
                            {
                                foundMatch = true;

                                // Each matched restriction can only remove rights, never restore
                                // them. Admins are exempt unless adminRightsChecked was cleared by
                                // a '*' prefix.
                                if (displayList.allowDelete && !itemSet.allowDelete && !(userSecurity.user.adminRights && adminRightsChecked))
                                {
                                    displayList.allowDelete = false;
                                }
                                if (displayList.allowUpdate && !itemSet.allowUpdate && !(userSecurity.user.adminRights && adminRightsChecked))
                                {
                                    displayList.allowUpdate = false;
                                }
                                if (displayList.allowInsert && !itemSet.allowInsert && !(userSecurity.user.adminRights && adminRightsChecked))
                                {
                                    displayList.allowInsert = false;
                                }

                                // A match with a restriction entry grants access even when the
                                // app-level WRITEBACK permission was missing earlier.
                                topLevelPermission = true;  //allow access
                            }
                        }
                    }

                    //member of other groups associate by member             
                    if (!foundMatch)
                    {
                        //trickle down hierarchy...
                        if (userSecurity == null || !(userSecurity.user.adminRights && adminRightsChecked))
                        {
                            // Only descriptions that contain a '+' are split. A description
                            // without one never produces member lookups.
                            if (userSecurity != null && userSecurity.user.description.Contains("+"))
                            {
                                // Member codes come from splitting the user's description on '+',
                                // so a description of "SALES+NORTH" looks up the users SALES and
                                // NORTH. Each user found is compared by ID with the restriction
                                // entries. The first match applies its rights and ends both loops.
                                foreach (string memberCode in userSecurity.user.description.Split(new char[] { '+' }))
                                {
                                    if (foundMatch) { break; }
                                    if (memberCode.Trim().Length == 0) { continue; }

                                    User.Item userLookup;
                                    // Blank segments are skipped before the lookup, and codes that
                                    // name no user are passed over.
                                    if (_core.server.user.FindCode(memberCode, out userLookup))
                                    {
                                        foreach (SettingsSecurityRestrictItem itemSet in displayList.settings.security.restrictItems)
                                        {
                                            if (itemSet.ID.Equals(userLookup.ID))
                                            {
                                                foundMatch = true;

                                                if (displayList.allowDelete && !itemSet.allowDelete && !(userSecurity.user.adminRights && adminRightsChecked))
                                                {
                                                    displayList.allowDelete = false;
                                                }
                                                if (displayList.allowUpdate && !itemSet.allowUpdate && !(userSecurity.user.adminRights && adminRightsChecked))
                                                {
                                                    displayList.allowUpdate = false;
                                                }
                                                if (displayList.allowInsert && !itemSet.allowInsert && !(userSecurity.user.adminRights && adminRightsChecked))
                                                {
                                                    displayList.allowInsert = false;
                                                }

                                                // A match through a member code restores app-level
                                                // access, just as a direct match does.
                                                topLevelPermission = true;  //allow access
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (!foundMatch)
                            {
                                _SecurityAccessDeniedSet(displayList);
                            }
                        }
                    }
                }

                //display to user
                if (!topLevelPermission)
                {
                    // Admins keep access even without the app-level writeback permission, and a
                    // missing session is denied. This check does not consult adminRightsChecked.
                    if (userSecurity == null || !userSecurity.user.adminRights)
                    {
                        _SecurityAccessDeniedSet(displayList);
                    }
                }

                trace += "_BuildSqlTemplates\r\n";
                // A single field marked to be excluded from update switches the SQL templates into
                // auto-insert mode.
                bool autoInsert = false;
                // The display items are final at this point, so the auto-insert test sees lookup
                // items in their rewritten form. Options are not included.
                foreach (DisplayItem item in displayList.items)
                {
                    if (item.isExcludeFromUpdate)
                    {
                        autoInsert = true;
                        break;
                    }
                }

                // The SQL templates are built only after all permission checks, because those
                // checks set allowInsert, allowUpdate and allowDelete.
                _BuildSqlTemplates(resolver, displayList, tableWB, autoInsert);

                // A form that allows neither insert, update nor delete is reported as not
                // accessible, even when every earlier check passed.
                if (!displayList.allowUpdate && !displayList.allowInsert && !displayList.allowDelete)
                {
                    displayList.accessGranted = false;
                }

                trace += "duplicate names\r\n";
                //force add when double field names present
                for (int index1 = 0; index1 < displayList.items.Count; index1++)
                {
                    for (int index2 = index1 + 1; index2 < displayList.items.Count; index2++)
                    {
                        if (displayList.items[index1].description.Trim().Equals(displayList.items[index2].description.Trim()) &&
                            displayList.items[index1].groupDescription.Trim().Equals(displayList.items[index2].groupDescription.Trim()))
                        {
                            if (displayList.items[index2].joinDescription.Length > 0)
                            {
                                if (displayList.items[index1].realFieldItem == null && displayList.items[index2].realFieldItem != null)
                                {
                                    //item 2 is a join
                                    if (displayList.items[index2].joinDescription.Length > 0)
                                    {
                                        displayList.items[index2].description = displayList.items[index2].joinDescription + " / " + displayList.items[index2].description;
                                    }
                                }
                                else if (displayList.items[index1].realFieldItem != null && displayList.items[index2].realFieldItem == null)
                                {
                                    //item 1 is a join
                                    if (displayList.items[index1].joinDescription.Length > 0)
                                    {
                                        displayList.items[index1].description = displayList.items[index1].joinDescription + " / " + displayList.items[index1].description;
                                    }
                                }

                                if (displayList.items[index1].realFieldItem != null && displayList.items[index2].realFieldItem != null)
                                {
                                    //both are joins - one or both
                                    if (displayList.items[index1].joinDescription.Length > 0)
                                    {
                                        displayList.items[index1].description = displayList.items[index1].joinDescription + " / " + displayList.items[index1].description;
                                    }

                                    if (displayList.items[index2].joinDescription.Length > 0)
                                    {
                                        displayList.items[index2].description = displayList.items[index2].joinDescription + " / " + displayList.items[index2].description;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged with the full method name and the stage trace, and false is
                // returned. displayList keeps whatever was filled before the failure, so its
                // contents may be partial after a false result.
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + trace);
                return false;
            }

            // True is returned even when access was denied. Callers read displayList.accessGranted
            // and the allow flags to learn what the user may do.
            return true;
        }


        #endregion
    }
}
