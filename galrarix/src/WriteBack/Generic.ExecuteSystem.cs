/*
 * Applies writeback requests aimed at system data rather than ordinary product tables. One public
 * method reads a form submission's stage from the database. It then turns the matching form
 * design's task list into a task tag, which it hands back through a ref parameter. Another deletes
 * every row tied to a set of API instance IDs across a product's tables and can then run a reset
 * process once per instance. Three private handlers map each record onto a security role, a filter
 * map or a license update, validate it, and either log per-row errors into the status list or
 * commit the batch. Small helpers at the end localize messages and test codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using galrarix.Server;
using User = galrarix.Server.User;
using UserSession = galrarix.Server.UserSession;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        /*____________________________________________________________________________________________________________________________	*/
        public void ExecuteFormWorkflowSettings(Types.Writeback.DataList dataList, Query.Command.Objects.MainDetails queryMainDetails, ref string tblComments)
        {
            // The outer try swallows anything thrown by the first checks, including a null list or
            // settings, so the caller always gets control back with tblComments unchanged.
            try
            {
                // Only lists written against the System product's FormWorkflow table are handled.
                // Any other list returns at once and leaves tblComments as the caller passed it.
                if (!dataList.displayList.queryItem.productCode.Equals("System") || !dataList.displayList.queryItem.tableCode.Equals("FormWorkflow")) return;
                Types.Writeback.Settings wbSettings = dataList.displayList.settings;
                // formActive is set before any lookup, so it stays true even when the query or the
                // form search below fails inside the inner try.
                wbSettings.formActive = true;
                try
                {
                    string sql = "";
                    // The first field of the first record is taken as the submission row ID and
                    // converted by ValInt. Later records in the list are not read by this method.
                    wbSettings.formSubmissionID = Library.Data.ValInt(dataList.records[0].fields[0].value);
                    // The query returns the linked form's ID plus a code for the furthest stage
                    // reached, testing approval 3 down to review. Only column 0, the form ID, is
                    // read below. The submission ID is appended as the string of an integer.
                    sql = "select FL.\"ID\",case when FS.\"ApprovedDate3\" is not null then 'AP3' when FS.\"ApprovedDate2\" is not null then 'AP2' when FS.\"ApprovedDate1\" is not null then 'AP1' when FS.\"ReviewedDate\" is not null then 'REV' else '' end as \"LastAction\"" +
                        "\r\n from \"dbo\".\"mdFormSubmission\" FS WITH (NOLOCK)" +
                        "\r\nleft outer join \"dbo\".\"mdFormList\" FL WITH (NOLOCK)  ON FL.\"DataCat\" = 30000 and FL.\"Row_ID\" = FS.\"Form_ID\"" +
                        "\r\nwhere FS.\"DataCat\" = 30000 and FS.\"Row_ID\" = " + wbSettings.formSubmissionID.ToString();
                    // Both handles start null so the catch and finally blocks can pass them to the
                    // close helpers even when opening fails.
                    Connection.ItemInstance csInst = null;
                    IDataReader record = null;
                    try
                    {
                        // The lookup runs on a fresh instance of the product's primary connection
                        // for its connection template, not on the query's own connection details.
                        csInst = queryMainDetails.product.connection.GetPrimaryConnection(queryMainDetails.product.connectionTemplate).CreateInstance();
                        if (csInst.IsPostgreSQL)
                        {
                            // PostgreSQL has no NOLOCK table hint and uses the public schema. The
                            // SQL Server hint is therefore stripped and every dbo schema prefix is
                            // rewritten before the query runs.
                            sql = sql.Replace("WITH (NOLOCK)", "").Replace("\"dbo\".\"", "\"public\".\"");
                        }
                        // Access.DataReaderOpen executes the rewritten SQL on this instance and
                        // returns the reader that the finally block later closes.
                        record = Access.DataReaderOpen(csInst, sql);
                        // Only the first row is read. With no matching submission formID keeps its
                        // prior value, and the length test further down skips task building if
                        // that value is empty.
                        if (record.Read())
                        {
                            // The ID is turned into text by FormatObject because formID is a
                            // string used for the form design lookup.
                            if (record.GetValue(0) != null) wbSettings.formID = Library.Strings.FormatObject(record.GetValue(0));
                        }
                    }
                    catch
                    {
                        // A failed lookup is swallowed here after closing the connection, so
                        // execution still reaches the form search with whatever formID holds.
                        Access.ConnectionClose(csInst);
                    }
                    finally
                    {
                        // The reader is closed before the connection it was read from.
                        Access.DataReaderClose(csInst, record);
                        Access.ConnectionClose(csInst);
                    }

                    //add task comment to get dispatched via task tagging service
                    FormDesigner.FormItem fdFormItem; string fdFindOutput;
                    // The form design is resolved by its ID, with the three flags passed as false.
                    // Without a found design no action or tasks are set, and tblComments keeps its
                    // incoming value.
                    if (wbSettings.formID.Length > 0 && FormDesigner.Library.Find(_core, wbSettings.formID, false, false, false, out fdFormItem, out fdFindOutput))
                    {
                        string tpAction = "";
                        // The action is taken from the submitted record, not from the database row
                        // read above. Fields 9, 7, 5 and 3 are tested in that order, and the first
                        // holding a date whose year is after 2000 wins. A record with both a
                        // reviewed date and an approval-2 date therefore yields AP2. A date in
                        // 2000 or earlier counts as unset.
                        if (dataList.records[0].fields[9].value != null && Library.Data.ValDate(dataList.records[0].fields[9].value).Year > 2000) { tpAction = "AP3"; }//approved date 3
                        else if (dataList.records[0].fields[7].value != null && Library.Data.ValDate(dataList.records[0].fields[7].value).Year > 2000) { tpAction = "AP2"; }//approved date 2
                        else if (dataList.records[0].fields[5].value != null && Library.Data.ValDate(dataList.records[0].fields[5].value).Year > 2000) { tpAction = "AP1"; }//approved date 1
                        else if (dataList.records[0].fields[3].value != null && Library.Data.ValDate(dataList.records[0].fields[3].value).Year > 2000) { tpAction = "REV"; }//reviewed date
                        // When no date qualifies, formAction is set to an empty string, which
                        // overwrites any earlier value held in the settings.
                        wbSettings.formAction = tpAction;

                        string tpTasks = "";//tasks from the form workflow settings for the current action, duplicates excluded
                        // formAction holds a single code, so at most one of these four checks can
                        // pass. Each also requires the form's approvalOptions to name that code
                        // and a non-blank task list for that stage.
                        if (fdFormItem.workflow.approvalOptions.Contains("REV") && fdFormItem.workflow.tasksReview.Trim().Length > 0 && wbSettings.formAction.Equals("REV")) { tpTasks = fdFormItem.workflow.tasksReview.Trim(); }
                        // The case-insensitive Contains guard skips task text already present in
                        // tpTasks. A comma is added only when something precedes the new entry.
                        if (fdFormItem.workflow.approvalOptions.Contains("AP1") && fdFormItem.workflow.tasksApproval1.Trim().Length > 0 && wbSettings.formAction.Equals("AP1") && !tpTasks.ToLower().Contains(fdFormItem.workflow.tasksApproval1.Trim().ToLower())) { if (tpTasks.Length > 0) tpTasks += ","; tpTasks += fdFormItem.workflow.tasksApproval1.Trim(); }
                        if (fdFormItem.workflow.approvalOptions.Contains("AP2") && fdFormItem.workflow.tasksApproval2.Trim().Length > 0 && wbSettings.formAction.Equals("AP2") && !tpTasks.ToLower().Contains(fdFormItem.workflow.tasksApproval2.Trim().ToLower())) { if (tpTasks.Length > 0) tpTasks += ","; tpTasks += fdFormItem.workflow.tasksApproval2.Trim(); }
                        if (fdFormItem.workflow.approvalOptions.Contains("AP3") && fdFormItem.workflow.tasksApproval3.Trim().Length > 0 && wbSettings.formAction.Equals("AP3") && !tpTasks.ToLower().Contains(fdFormItem.workflow.tasksApproval3.Trim().ToLower())) { if (tpTasks.Length > 0) tpTasks += ","; tpTasks += fdFormItem.workflow.tasksApproval3.Trim(); }
                        // For example, a task list Notify gives
                        // [<WritebackTask:Notify(Mode=SUCCESS)>]. With no tasks for the action,
                        // tblComments is left untouched.
                        if (tpTasks.Length > 0) { tblComments = "[<WritebackTask:" + tpTasks + "(Mode=SUCCESS)>]"; }
                    }
                }
                catch { }
            }
            catch { }
        }


        /*_______________________________________________________________________________________________________________________	*/
        public bool ExecuteApiInstanceProcess(Types.Writeback.DataList dataList, bool callStoredProcedure)
        {
            // Declared outside the try so that both the catch and the finally block can close it.
            Connection.ItemInstance csInst = null;
            try
            {
                // The details are cast with as. If they are not MainDetails, qd is null, the next
                // line throws, and the catch returns false.
                Query.Command.Objects.MainDetails qd = dataList.displayList.queryItem.details as Query.Command.Objects.MainDetails;
                Schema.Product.Item prodItem = qd.product;
                // One resolver built from the query item rewrites each statement in place before
                // it is executed.
                Library.Resolver sqlResolver = new galrarix.Library.Resolver(dataList.displayList.queryItem);

                // Only delete mode does any work. Otherwise false comes back before a connection
                // is created.
                if (!dataList.options.deleteMode) return false;

                // Unlike the form workflow lookup, this uses the query's own connection details.
                csInst = qd.connDetails.CreateInstance();

                //build delete SQL sys table
                string sql = "";
                // instanceIDs becomes a comma-separated list of integers that every IN clause
                // below reuses.
                string instanceIDs = "";
                string errMsg = "";
                Schema.Field.Item fItem = null;
                Schema.Field.Item fItem2 = null;
                // Index of the Row_ID column in the display list. A negative index matches no
                // record, so instanceIDs stays empty and the method returns false.
                int fIndex = dataList.displayList.FindCodePathIndex("/Row_ID");
                foreach (Types.Writeback.DataRecordItem record in dataList.records)
                {
                    // IDs below zero are skipped. For example, records with Row_ID 5, -1 and 12
                    // give instanceIDs "5,12".
                    if (fIndex >= 0 && Library.Data.ValInt(record.fields[fIndex].value) >= 0)
                    {
                        if (instanceIDs.Length > 0) instanceIDs += ",";
                        instanceIDs += Library.Data.ValInt(record.fields[fIndex].value).ToString();
                    }
                }
                // With nothing to delete the method stops here. The connection already created is
                // closed by the finally block.
                if (instanceIDs.Length == 0) return false;

                // Tables are walked from last to first, which deletes dependent tables before the
                // tables they hang off when the list is kept in dependency order.
                for (int v = prodItem.table.items.Count - 1; v >= 0; v--)
                {
                    // Tables are read by position, so the walk order depends on the order of the
                    // product's table list.
                    Schema.Table.Item tItem = prodItem.table[v];
                    // Sync tables qualify only with an InstanceID field and no BatchID field;
                    // tables with BatchID are handled by the batch cleanup below. Any other table
                    // qualifies when it carries an __sysInstance field.
                    if (tItem.code.StartsWith("__sysSync"))
                    {
                        if (tItem.field.FindCode("InstanceID", out fItem) && !tItem.field.FindCode("BatchID", out fItem2)) sql = "delete from " + tItem.sql.name + " where " + fItem.sql.name + " in (" + instanceIDs + ")";
                        else continue;
                    }
                    else if (!tItem.field.FindCode("__sysInstance", out fItem)) continue;
                    else sql = "delete from " + tItem.sql.name + " where " + fItem.sql.name + " in (" + instanceIDs + ")";
                    // Parse runs after the statement is fully built, so it sees the final table
                    // and field names as well as the ID list.
                    sqlResolver.Parse(ref sql);
                    // Each delete runs in its own try, so one failing table does not stop deletes
                    // on the remaining tables.
                    try
                    {
                        Access.ExecuteCommand(csInst, sql);
                    }
                    catch (Exception ex)
                    {
                        // Each failure is recorded as the statement followed by the error text
                        // inside a SQL block comment, one per line.
                        errMsg += sql + "/*" + ex.Message + "*/\r\n";
                    }
                }

                //cleanup fk rows recursive
                try
                {
                    // sql is cleared because the batch cleanup reuses it for its own statements.
                    sql = "";
                    Schema.Table.Item tItem1;
                    // This runs only when the product has a __sysSyncLoadBatch table with an
                    // InstanceID field. Otherwise the whole batch cleanup is skipped.
                    if (prodItem.table.FindCode("__sysSyncLoadBatch", out tItem1) && tItem1.field.FindCode("InstanceID", out fItem))
                    {
                        // getIds is not run on its own; it is embedded as a subquery in each child
                        // delete. delIds runs only after all children, because the subquery reads
                        // the load batch rows that delIds removes.
                        string getIds = "select [BatchID] from " + tItem1.sql.name + " where " + fItem.sql.name + " in (" + instanceIDs + ")";
                        string delIds = "delete from " + tItem1.sql.name + " where " + fItem.sql.name + " in (" + instanceIDs + ")";
                        sqlResolver.Parse(ref getIds);
                        sqlResolver.Parse(ref delIds);
                        // The same last-to-first walk is used as in the first pass.
                        for (int v = prodItem.table.items.Count - 1; v >= 0; v--)
                        {
                            Schema.Table.Item tItem2 = prodItem.table[v];
                            // Candidates are sync tables other than the load batch table itself
                            // that carry a BatchID field. Their rows are matched to batches of the
                            // given instances.
                            if (tItem2.code.StartsWith("__sysSync") && !tItem2.code.Equals("__sysSyncLoadBatch") && tItem2.field.FindCode("BatchID", out fItem2))
                            {
                                // For example, with instanceIDs "5,12" this deletes child rows
                                // whose BatchID is in the batch IDs selected for instances 5 and
                                // 12.
                                sql = "delete from " + tItem2.sql.name + " where " + fItem2.sql.name + " in (" + getIds + ")";
                                sqlResolver.Parse(ref sql);
                                try
                                {
                                    Access.ExecuteCommand(csInst, sql);
                                }
                                catch (Exception ex)
                                {
                                    errMsg += sql + "/*" + ex.Message + "*/\r\n";
                                }
                            }
                        }
                        // A failure here is ignored and adds nothing to errMsg.
                        try { Access.ExecuteCommand(csInst, delIds); } catch { }
                    }
                }
                catch { }

                //call clean down api instance package
                try
                {
                    // The reset process runs only when the caller asks for it, and only after all
                    // delete attempts have finished.
                    if (callStoredProcedure)
                    {
                        Schema.Process.Module pModule = null;
                        Schema.Process.Item pItem = null;
                        // If either lookup fails, pItem stays null and the process call is
                        // skipped.
                        if (prodItem.processServerSide.FindCode("ControlPanelCmd", out pModule) && !pModule.FindCode("Execute", out pItem)) pItem = null;
                        if (pItem != null)
                        {
                            // One caller event, built from the found process item and its module,
                            // is shared by every per-record call.
                            Schema.Process.Event callerItem = new Schema.Process.Event();
                            callerItem.ID = pItem.ID;
                            callerItem.processItem = pItem;
                            callerItem.module = pModule;
                            // A single Service context is shared across records. Its args and
                            // resolver are replaced on each iteration.
                            Schema.Process.Context pContext = new Schema.Process.Context(Schema.Process.Category.Service);
                            pContext.productItem = prodItem;
                            pContext.packet.data = new Types.Scripting.Packet.Data();
                            foreach (Types.Writeback.DataRecordItem record in dataList.records)
                            {
                                // fIndex is not range-checked here. This point is reached only
                                // when instanceIDs was non-empty, which already required fIndex to
                                // be zero or more.
                                if (Library.Data.ValInt(record.fields[fIndex].value) >= 0)
                                {
                                    int id = Library.Data.ValInt(record.fields[fIndex].value);
                                    System.Collections.ArrayList args = new System.Collections.ArrayList();
                                    // The arguments are positional: the command, a fixed pathway
                                    // value, then the instance ID as an int.
                                    args.Add("RESET"); //cmd
                                    args.Add("00000000-0000-0000-0000-000000000000"); //pathway
                                    args.Add(id); //api instance
                                    pContext.packet.data.args = args;
                                    // A fresh resolver is created per record so that its _args
                                    // points at this record's argument list.
                                    pContext.resolver = new Library.Resolver(prodItem);
                                    pContext.resolver._args = pContext.packet.data.args;
                                    // Execute is called once for each record with an ID of zero or
                                    // more, in record order.
                                    prodItem.processServerSide.Execute(callerItem, prodItem, null, pContext);
                                }
                            }
                        }
                    }
                }
                catch { }

                // true is returned even when individual deletes failed or the process calls threw,
                // since those errors were caught above.
                Access.ConnectionClose(csInst);
                return true;
            }
            catch
            {
                Access.ConnectionClose(csInst);
                return false;
            }
            finally
            {
                Access.ConnectionClose(csInst);
            }
        }


        /*_______________________________________________________________________________________________________________________	*/
        private bool ExcecuteSystemSecurityRole(Guid userSessionID, UserSession.Item userSessionItem, Types.Writeback.DataList dataList, Types.Writeback.StatusList statusList, bool ignoreRowsErrorsAndCommit)
        {
            // row is a 1-based record counter used to place errors. It stays 0 if an exception
            // occurs before the loop starts.
            int row = 0;
            try
            {
                // Roles that pass validation collect here. Nothing is written until every record
                // has been checked.
                Query.SecurityRole.List list = new Query.SecurityRole.List();
                // Users and user groups are loaded so the display lists can be resolved to IDs.
                // The role cache is checked so the owner lock lookup sees current roles.
                _core.server.userGroup.Load();
                _core.server.user.Load();
                Query.Library.SecurityRole.LoadCheck(_core);
                string errMsg;

                // Non-admins are refused only when the System product is found, transfers for this
                // session, and the transferred product lacks permission 94. If either lookup
                // fails, the check is passed.
                if (!userSessionItem.user.adminRights)
                {
                    Schema.Product.Item product;
                    Types.Product.Item product2;
                    if (_core.product.FindCodeUnique("System", out product) && product.Transfer(userSessionID, null, true, out product2) && !product2.Permissions(94))
                    {
                        // Row -1 marks an error that belongs to the request as a whole, not to one
                        // record.
                        ValidationBasicError(dataList, null, statusList, LanguageTextGet("SecurityAccessDeniedToData") + " / " + LanguageTextGet("SecurityRoles") + ": " + userSessionItem.user.code, -1);
                        return false;
                    }
                }

                foreach (Types.Writeback.DataRecordItem record in dataList.records)
                {
                    row++;
                    Query.SecurityRole.Item role = new Query.SecurityRole.Item();
                    // Code fields are groomed of invalid characters before trimming. Fields 0 to
                    // 13 map in order, field 14 is not read, and 15 and 16 follow.
                    role.group = Library.Strings.CodeGroomForInvalidChars(Library.Strings.FormatObject(record.fields[0].value)).Trim();
                    role.code = Library.Strings.CodeGroomForInvalidChars(Library.Strings.FormatObject(record.fields[1].value)).Trim();
                    role.category = Library.Strings.CodeGroomForInvalidChars(Library.Strings.FormatObject(record.fields[2].value)).Trim();
                    role.description = Library.Strings.FormatObject(record.fields[3].value).Trim();
                    role.enabled = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[4].value).Trim());
                    role.codePaths = Library.Strings.FormatObject(record.fields[5].value).Trim();
                    role.mapping = Library.Strings.FormatObject(record.fields[6].value).Trim();
                    role.security.groupDisplayList = Library.Strings.FormatObject(record.fields[7].value).Trim();
                    role.security.userDisplayList = Library.Strings.FormatObject(record.fields[8].value).Trim();
                    role.security.adminExclude = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[9].value).Trim());
                    role.security.ownerLocked = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[10].value).Trim());
                    role.security.applyBasedOnFilter = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[11].value).Trim());
                    role.security.isDefault = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[12].value).Trim());
                    role.comments = Library.Strings.FormatObject(record.fields[13].value).Trim();
                    // The version is parsed from field 15, and its lastModified is then replaced
                    // by the current UTC time.
                    role.version = new galrarix.Schema.Version(Library.Strings.FormatObject(record.fields[15].value).Trim());
                    role.version.lastModified = DateTime.UtcNow;
                    role.author = Library.Strings.FormatObject(record.fields[16].value).Trim();

                    // The session user becomes the role's recorded owner. The owner lock check
                    // below compares against this name.
                    role.security.userName = userSessionItem.user.code;
                    role.security.userToken = User.List.UserTokenCreate(userSessionItem, "!!!", 14398560);

                    // In delete mode all syntax and name checks are skipped; only the owner lock
                    // check still applies.
                    if (!dataList.options.deleteMode)
                    {
                        //validate name list ok etc
                        if (Library.Strings.GroomWhiteSpace(role.security.groupDisplayList).Length > 0)
                        {
                            //validate group list: each code must exist, those not found are returned as errors and those found are added by ID to the restrict items
                            string fullList2 = role.security.groupDisplayList.Replace("\t", "").Replace("\n", "").Replace("\r", "").Replace("  ", " ").Replace("  ", " ");
                            // A list using only commas is treated as semicolon-separated, and the
                            // stored text is converted too. A list mixing both keeps its commas,
                            // so "A,B;C" splits into "A,B" and "C".
                            if (fullList2.Contains(",") && !fullList2.Contains(";")) { fullList2 = fullList2.Replace(",", ";"); role.security.groupDisplayList = role.security.groupDisplayList.Replace(",", ";"); }
                            string[] ssList2 = fullList2.Split(';');
                            foreach (string item in ssList2)
                            {
                                string itemTrim = item.ToString().Trim();
                                if (itemTrim.Length == 0) continue;//ignore blank entries
                                Server.UserGroup.Item userGroupItem;
                                // An unknown group is logged against column 8, and the loop
                                // continues so every bad code is reported. Known groups are added
                                // to restrictItems by ID.
                                if (!_core.server.userGroup.FindCode(itemTrim, out userGroupItem))
                                {
                                    ValidationBasicError(dataList, null, statusList, LanguageTextGet("UserGroups") + " / " + LanguageTextGet("ItemNotFound") + ": " + itemTrim, row, 8);
                                    continue;
                                }
                                role.security.restrictItems.Add(new Query.SecurityRole.SecurityRestrictItem(Query.SecurityRole.SecurityRestrictItem.Category.Group, userGroupItem.ID));
                            }
                            // The stored list is reformatted for display, so "A;B" becomes "A; B".
                            role.security.groupDisplayList = role.security.groupDisplayList.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("  ", " ").Replace(";", "; ");
                        }
                        // Same handling for users; unknown codes are logged against column 9.
                        if (Library.Strings.GroomWhiteSpace(role.security.userDisplayList).Length > 0)
                        {
                            //as above for user list
                            string fullList2 = role.security.userDisplayList.Replace("\t", "").Replace("\n", "").Replace("\r", "").Replace("  ", " ").Replace("  ", " ");
                            if (fullList2.Contains(",") && !fullList2.Contains(";")) { fullList2 = fullList2.Replace(",", ";"); role.security.userDisplayList = role.security.userDisplayList.Replace(",", ";"); }
                            string[] ssList2 = fullList2.Split(';');
                            foreach (string item in ssList2)
                            {
                                string itemTrim = item.ToString().Trim();
                                if (itemTrim.Length == 0) continue;//ignore blank entries
                                Server.User.Item userItem;
                                // A lookup miss is logged for this row, but the role can still be
                                // committed later if the caller passed ignoreRowsErrorsAndCommit.
                                if (!_core.server.user.FindCode(itemTrim, out userItem))
                                {
                                    ValidationBasicError(dataList, null, statusList, LanguageTextGet("Users") + " / " + LanguageTextGet("ItemNotFound") + ": " + itemTrim, row, 9);
                                    continue;
                                }
                                role.security.restrictItems.Add(new Query.SecurityRole.SecurityRestrictItem(Query.SecurityRole.SecurityRestrictItem.Category.User, userItem.ID));
                            }
                            role.security.userDisplayList = role.security.userDisplayList.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("  ", " ").Replace(";", "; ");
                        }

                        //check fields list code paths
                        if (role.codePaths.Length > 0)
                        {
                            // Paths holding {_SysProp:...} tokens are checked against global
                            // settings instead of the bracket syntax test.
                            if (role.codePaths.Contains("{_SysProp:"))
                            {
                                try
                                {
                                    string a, b; string x = role.codePaths;
                                    errMsg = "";
                                    // At most 200 tokens are checked. Each found block is removed
                                    // from x, so the next FindBlock call returns the next token.
                                    for (int qq = 0; qq < 200; qq++)
                                    {
                                        if (!Library.Strings.FindBlock("{_SysProp:", "}", ref x, out a, out b)) break;
                                        x = x.Replace(a, "");
                                        b = Library.Strings.GroomWhiteSpace(b);
                                        if (b.Length == 0) errMsg += a + "\r\n";
                                        else if (_core.server.settings.GlobalValueFind(b, "!!!").Equals("!!!")) errMsg += a + "\r\n";
                                    }
                                    // The role is dropped and all bad tokens are reported together
                                    // against column 6.
                                    if (errMsg.Length > 0)
                                    {
                                        errMsg = LanguageTextGet("ItemNotFound") + "\r\n" + errMsg;
                                        ValidationBasicError(dataList, null, statusList, errMsg, row, 6);
                                        continue;
                                    }
                                }
                                catch { }
                            }
                            else if (!role.codePaths.Contains("[") || !role.codePaths.Contains("]") || !role.codePaths.Contains(","))
                            {
                                // Without tokens the text must contain "[", "]" and a comma
                                // somewhere. Only the first 100 characters are echoed back in the
                                // message.
                                ValidationBasicError(dataList, null, statusList, LanguageTextGet("DataInvalidSyntax") + ": expecting [Product,Table,Field] \r\n" + Library.Strings.MidZ(role.codePaths, 0, 100) + "...", row, 6);
                                continue;
                            }
                        }

                        //check filter mapping
                        if (role.mapping.Length > 0 && role.mapping.Contains("{_SysProp:"))
                        {
                            // In this loop the outputs are named the other way round: b is the
                            // whole block that gets removed, and a is the property name. Errors go
                            // to column 7.
                            try
                            {
                                string a, b; string x = role.mapping;
                                errMsg = "";
                                for (int qq = 0; qq < 200; qq++)
                                {
                                    if (!Library.Strings.FindBlock("{_SysProp:", "}", ref x, out b, out a)) break;
                                    x = x.Replace(b, "");
                                    a = Library.Strings.GroomWhiteSpace(a);
                                    if (a.Length == 0) errMsg += b + "\r\n";
                                    else if (_core.server.settings.GlobalValueFind(a, "!!!").Equals("!!!")) errMsg += b + "\r\n";
                                }
                                if (errMsg.Length > 0)
                                {
                                    errMsg = LanguageTextGet("ItemNotFound") + "\r\n" + errMsg;
                                    ValidationBasicError(dataList, null, statusList, errMsg, row, 7);
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }

                    Query.SecurityRole.Item roleFound;
                    // The existing role is looked up by codeUnique. If it is locked, the incoming
                    // role is forced locked as well, so a record saying No cannot unlock it.
                    if (Query.Library.SecurityRole.Find(_core, role.codeUnique, out roleFound, out errMsg) && roleFound.security.ownerLocked)
                    {
                        role.security.ownerLocked = true;
                        //if existing locked, and not administrator or owner/creator then error
                        if (!userSessionItem.user.adminRights && !roleFound.security.userName.Equals(userSessionItem.user.code, StringComparison.OrdinalIgnoreCase))
                        {
                            // The message names the owner so the user can tell who holds the lock.
                            ValidationBasicError(dataList, null, statusList, LanguageTextGet("LockedByOwnerMessage") + " (" + roleFound.security.userName + ")", row);
                            continue;
                        }
                    }

                    // Only roles that got through every check reach the list.
                    list.Add(role);
                }

                // Any status item counts, including items the caller's status list already held.
                if (statusList.items.Count > 0)
                {
                    _GeneralErrorMessageCheck(dataList.displayList, statusList, ignoreRowsErrorsAndCommit);
                    // When the general check leaves the message empty, the first item's
                    // description is used instead.
                    if (statusList.errorMessageGeneral.Length == 0) statusList.errorMessageGeneral = statusList.items[0].description;
                    // With ignoreRowsErrorsAndCommit, valid roles still commit while the rejected
                    // ones stay out of the list.
                    if (!ignoreRowsErrorsAndCommit)
                    {
                        return false;
                    }
                }

                for (int v = 0; v < list.items.Count; v++)
                {
                    // Deletes go by codeUnique; updates pass the whole role.
                    if (dataList.options.deleteMode) Query.Library.SecurityRole.Delete(_core, list[v].codeUnique, out errMsg);
                    else Query.Library.SecurityRole.Update(_core, list[v], out errMsg);
                }
                // recordsAffected counts list entries, not confirmed writes.
                statusList.recordsAffected = list.items.Count;

                // Setting the expiry an hour in the past makes the following LoadCheck see the
                // cache as expired.
                Query.Library.SecurityRole._cache._cacheExpiresAt = DateTime.Now.AddHours(-1);
                Query.Library.SecurityRole.LoadCheck(_core);
                return true;
            }
            catch (Exception ex)
            {
                // An exception is reported against the record being processed when it was thrown.
                ValidationBasicError(dataList, null, statusList, "Runtime error: " + ex.Message, row);
                return false;
            }
        }


        /*_______________________________________________________________________________________________________________________	*/
        private bool ExcecuteSystemFilterMapping(Guid userSessionID, UserSession.Item userSessionItem, Types.Writeback.DataList dataList, Types.Writeback.StatusList statusList, bool ignoreRowsErrorsAndCommit)
        {
            int row = 0;
            try
            {
                // Filter maps are collected first and written only after every record passes or
                // errors are ignored.
                Query.FilterMap.List list = new Query.FilterMap.List();
                // Only the filter map cache is checked here. No user or group lists are needed
                // because this record has no display lists.
                Query.Library.FilterMap.LoadCheck(_core);

                if (!userSessionItem.user.adminRights)
                {
                    Schema.Product.Item product;
                    Types.Product.Item product2;
                    // Same gate as for roles, but it tests permission 26.
                    if (_core.product.FindCodeUnique("System", out product) && product.Transfer(userSessionID, null, true, out product2) && !product2.Permissions(26))
                    {
                        ValidationBasicError(dataList, null, statusList, LanguageTextGet("SecurityAccessDeniedToData") + " / " + LanguageTextGet("FilterMapping") + ": " + userSessionItem.user.code, -1);
                        return false;
                    }
                }

                foreach (Types.Writeback.DataRecordItem record in dataList.records)
                {
                    row++;
                    // The variable is named role but holds a filter map. Mapping is field 5 and
                    // code paths field 6, the reverse of the role layout, and field 8 is not read.
                    Query.FilterMap.Item role = new Query.FilterMap.Item();
                    role.group = Library.Strings.CodeGroomForInvalidChars(Library.Strings.FormatObject(record.fields[0].value)).Trim();
                    role.code = Library.Strings.CodeGroomForInvalidChars(Library.Strings.FormatObject(record.fields[1].value)).Trim();
                    role.category = Library.Strings.CodeGroomForInvalidChars(Library.Strings.FormatObject(record.fields[2].value)).Trim();
                    role.description = Library.Strings.FormatObject(record.fields[3].value).Trim();
                    role.enabled = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[4].value).Trim());
                    role.mapping = Library.Strings.FormatObject(record.fields[5].value).Trim();
                    role.codePaths = Library.Strings.FormatObject(record.fields[6].value).Trim();
                    role.comments = Library.Strings.FormatObject(record.fields[7].value).Trim();
                    // The version is parsed from field 9, and its lastModified is then replaced by
                    // the current UTC time.
                    role.version = new galrarix.Schema.Version(Library.Strings.FormatObject(record.fields[9].value).Trim());
                    role.version.lastModified = DateTime.UtcNow;
                    role.author = Library.Strings.FormatObject(record.fields[10].value).Trim();

                    string errMsg;

                    // Unlike roles, filter maps have no owner lock, so delete mode bypasses all
                    // checks here.
                    if (!dataList.options.deleteMode)
                    {
                        //check fields list code paths
                        if (role.codePaths.Length > 0)
                        {
                            if (role.codePaths.Contains("{_SysProp:"))
                            {
                                try
                                {
                                    string a, b; string x = role.codePaths;
                                    errMsg = "";
                                    // Same token check as for role code paths; a token with a
                                    // blank or undefined name is an error against column 6.
                                    for (int qq = 0; qq < 200; qq++)
                                    {
                                        if (!Library.Strings.FindBlock("{_SysProp:", "}", ref x, out a, out b)) break;
                                        x = x.Replace(a, "");
                                        b = Library.Strings.GroomWhiteSpace(b);
                                        if (b.Length == 0) errMsg += a + "\r\n";
                                        else if (_core.server.settings.GlobalValueFind(b, "!!!").Equals("!!!")) errMsg += a + "\r\n";
                                    }
                                    if (errMsg.Length > 0)
                                    {
                                        errMsg = LanguageTextGet("ItemNotFound") + "\r\n" + errMsg;
                                        ValidationBasicError(dataList, null, statusList, errMsg, row, 6);
                                        continue;
                                    }
                                }
                                catch { }
                            }
                            else if (!role.codePaths.Contains("[") || !role.codePaths.Contains("]") || !role.codePaths.Contains(","))
                            {
                                // The bracket syntax test only looks for the presence of "[", "]"
                                // and a comma, not for their order.
                                ValidationBasicError(dataList, null, statusList, LanguageTextGet("DataInvalidSyntax") + ": expecting [Product,Table,Field] \r\n" + Library.Strings.MidZ(role.codePaths, 0, 100) + "...", row, 6);
                                continue;
                            }
                        }

                        //check filter mapping
                        if (role.mapping.Length > 0 && role.mapping.Contains("{_SysProp:"))
                        {
                            try
                            {
                                string a, b; string x = role.mapping;
                                errMsg = "";
                                for (int qq = 0; qq < 200; qq++)
                                {
                                    // As in the role mapping check, b is the removed block and a
                                    // the property name. Errors go to column 7.
                                    if (!Library.Strings.FindBlock("{_SysProp:", "}", ref x, out b, out a)) break;
                                    x = x.Replace(b, "");
                                    a = Library.Strings.GroomWhiteSpace(a);
                                    if (a.Length == 0) errMsg += b + "\r\n";
                                    else if (_core.server.settings.GlobalValueFind(a, "!!!").Equals("!!!")) errMsg += b + "\r\n";
                                }
                                if (errMsg.Length > 0)
                                {
                                    errMsg = LanguageTextGet("ItemNotFound") + "\r\n" + errMsg;
                                    ValidationBasicError(dataList, null, statusList, errMsg, row, 7);
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }

                    // Only filter maps that got through every check reach the list.
                    list.Add(role);
                }

                // Any status item present makes the batch fail unless the caller passed
                // ignoreRowsErrorsAndCommit.
                if (statusList.items.Count > 0)
                {
                    _GeneralErrorMessageCheck(dataList.displayList, statusList, ignoreRowsErrorsAndCommit);
                    // The first item's description fills an empty general message.
                    if (statusList.errorMessageGeneral.Length == 0) statusList.errorMessageGeneral = statusList.items[0].description;
                    if (!ignoreRowsErrorsAndCommit)
                    {
                        return false;
                    }
                }

                for (int v = 0; v < list.items.Count; v++)
                {
                    string errMsg;
                    // Deletes go by codeUnique; updates pass the whole filter map.
                    if (dataList.options.deleteMode) Query.Library.FilterMap.Delete(_core, list[v].codeUnique, out errMsg);
                    else Query.Library.FilterMap.Update(_core, list[v], out errMsg);
                }

                // The expiry field sits directly on FilterMap here, not on a _cache member as for
                // roles.
                Query.Library.FilterMap._cacheExpiresAt = DateTime.Now.AddHours(-1);
                Query.Library.FilterMap.LoadCheck(_core);
                // Here recordsAffected is set after the cache refresh.
                statusList.recordsAffected = list.items.Count;
                return true;
            }
            catch (Exception ex)
            {
                ValidationBasicError(dataList, null, statusList, "Runtime error: " + ex.Message, row);
                return false;
            }
        }



        /*_______________________________________________________________________________________________________________________	*/
        private bool ExcecuteSystemLicenseVendorIssued(Guid userSessionID, UserSession.Item userSessionItem, Types.Writeback.DataList dataList, Types.Writeback.StatusList statusList, bool ignoreRowsErrorsAndCommit)
        {
            int row = 0;
            try
            {
                // One update object is created for the call and filled from the record.
                Schema.Product.LicenseSystemUpdate license = new galrarix.Schema.Product.LicenseSystemUpdate();

                // Declared outside the admin check so they remain in scope for the permission
                // test.
                Schema.Product.Item product;
                Types.Product.Item product2;
                if (!userSessionItem.user.adminRights)
                {
                    // Uses the same permission 26 as filter mapping.
                    if (_core.product.FindCodeUnique("System", out product) && product.Transfer(userSessionID, null, true, out product2) && !product2.Permissions(26))
                    {
                        ValidationBasicError(dataList, null, statusList, LanguageTextGet("SecurityAccessDeniedToData") + " / " + LanguageTextGet("LicenseVendorIssued") + ": " + userSessionItem.user.code, -1);
                        return false;
                    }
                }

                // Only the first record is ever processed, because both paths through the body
                // return. Any further records are ignored.
                foreach (Types.Writeback.DataRecordItem record in dataList.records)
                {
                    row++;
                    // f advances on each read, so the twenty fields 0 to 19 are consumed strictly
                    // in the order written below.
                    int f = 0;
                    license.api.key = Library.Strings.FormatObject(record.fields[f++].value).Trim();//as this is a create/update call, the api key is passed back as provided
                    license.vendor.code = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.vendor.name = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.vendor.contact = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.vendor.email = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.vendor.siteCode = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.site.code = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.site.name = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.licenseType = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.startDate = Library.Data.ValDate(Library.Strings.FormatObject(record.fields[f++].value).Trim());
                    license.expiryDate = Library.Data.ValDate(Library.Strings.FormatObject(record.fields[f++].value).Trim());
                    // An expiry on or before the current moment is replaced by 1900-01-01. For
                    // example, yesterday's date is sent as 1900-01-01.
                    if (license.expiryDate <= Library.Data.ValDate(Library.Strings.FormatObject(DateTime.Now))) license.expiryDate = Library.Data.ValDate("1900-01-01");
                    object obj = record.fields[f++].value;
                    // The override is set only when the field holds text other than "<null>". It
                    // is stored as the string "True" or "False"; otherwise it keeps its initial
                    // value.
                    if (obj != null && !obj.Equals("<null>") && obj.ToString().Length > 0) license.autoRenewalOverride = Library.Data.IsYes(Library.Strings.FormatObject(obj).Trim()).ToString();
                    license.scheduler = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[f++].value).Trim());
                    license.isDemo = Library.Data.IsYes(Library.Strings.FormatObject(record.fields[f++].value).Trim());
                    license.referenceCode = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.featureKey = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.full.userCount = Library.Data.ValInt(Library.Strings.FormatObject(record.fields[f++].value).Trim());
                    license.full.userNamedList = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    license.web.userCount = Library.Data.ValInt(Library.Strings.FormatObject(record.fields[f++].value).Trim());
                    license.web.userNamedList = Library.Strings.FormatObject(record.fields[f++].value).Trim();
                    // Delete mode is signalled to the server by a marker in featureKey, which
                    // replaces whatever key the record held.
                    if (dataList.options.deleteMode) license.featureKey = "<DELETE>";


                    Schema.Product.LicenseSystemUpdateResponse licenseResp = new Schema.Product.LicenseSystemUpdateResponse();
                    // LicenseUpdate fills licenseResp, whose errorMessage and message are used
                    // when it reports failure.
                    if (!_core.server.LicenseUpdate(license, licenseResp))
                    {
                        // The error is always logged at row 1, column 1, since only one record is
                        // handled.
                        ValidationBasicError(dataList, null, statusList, licenseResp.errorMessage, 1, 1);
                        statusList.errorMessageGeneral = licenseResp.errorMessage;//pass back error details
                        // If no status item was added, a fallback InvalidValue item is built from
                        // the response message.
                        if (statusList.items.Count == 0) statusList.items.Add(new Types.Writeback.StatusItem(Types.Writeback.StatusItem.Category.InvalidValue, licenseResp.message));


                        return false;
                    }
                    // One record was applied, so recordsAffected is set to 1.
                    statusList.recordsAffected = 1;

                    return true;
                }
                // Reached only with an empty record list, which returns true with recordsAffected
                // left as it was.
                return true;
            }
            catch (Exception ex)
            {
                // Runtime errors are reported against row 1, or row 0 if the exception occurred
                // before the loop.
                ValidationBasicError(dataList, null, statusList, "Runtime error: " + ex.Message, row);
                return false;
            }
        }




        //====================================================================================================
        private string LanguageTextGet(string text)
        {
            // Without localization, the key itself is returned as the text.
            if (_core.localization == null) return text;
            return _core.localization.GetTextLang(text, _languageCode);
        }
        private string LanguageTextGet(string text, string p1)
        {
            // The leading space is trimmed off, so ("X", "5") gives "X5", and an empty p1 adds
            // nothing.
            if (_core.localization == null) return text + (" " + p1).TrimStart();
            return _core.localization.GetTextLang(text, _languageCode, p1);
        }
        //_______________________________________________________________________________________________________________________	
        public string ValidateFilterError(string value, string message, bool messageIsDictionKey)
        {
            // The localized prefix carries the value. The message follows after a space, looked up
            // as a key when messageIsDictionKey is true and appended as is otherwise.
            string tpMsg = LanguageTextGet("FilterValueInvalidParam", value);
            if (messageIsDictionKey) tpMsg += " " + LanguageTextGet(message);
            else tpMsg += " " + message;
            return tpMsg;
        }
        //_______________________________________________________________________________________________________________________	
        public string GroomFieldCode(string codePath)
        {
            // Drops one leading backslash only, so "\Sales" becomes "Sales". Any other path is
            // returned unchanged.
            if (codePath.StartsWith("\\")) return codePath.Substring(1, codePath.Length - 1);
            return codePath;
        }
        //_______________________________________________________________________________________________________________________	
        public bool StatusErrorIgnorAsDeleteMode(Types.Writeback.DataList dataList, Types.Writeback.DisplayItem displayItem)
        {
            // Returns true only in delete mode, with a keys-only or identity-only delete, for a
            // column that is neither unique nor identity. Every other case returns false.
            if (dataList.options.deleteMode)
            {
                if (dataList.options.deleteBasedUniqueKeysOnly || dataList.options.deleteBasedIdentityOnly)
                {
                    if (!displayItem.isUnique && !displayItem.isIdentity) return true;
                }
            }
            return false;
        }
    }
}
