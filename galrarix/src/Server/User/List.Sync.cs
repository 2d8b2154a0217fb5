/*
 * Keeps the user list in step with Azure AD or with the users table of the datamodel. Each kind of
 * sync is throttled by its own next-run timestamp, held in shared fields. SyncBasedOnProductCheck
 * is the entry point. It initializes once, then either realigns Azure AD ids through
 * SyncAzureIdAdjustmentWhereRequired or, when its time windows allow, hands off to
 * SyncBasedOnProductExecute. SyncBasedOnProductExecuteQuery reads the users table and finds the
 * role columns by name. SyncBasedOnProductUserPasswordUpdate writes one user back under a
 * temporary session opened as the default user.
 */
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Schema.Hierarchy;
using galrarix.Schema.Product;
using galrarix.Schema.Table;
using galrarix.Types.User;
using galrarix.Types.Writeback;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace galrarix.Server.User {
    public partial class List {

        /// <summary>
        /// Calls SyncBasedOnProductInitialize on every call so the Azure flags and graph client are
        /// current. It fills details and returns true only when Azure AD sync is on and both client
        /// id and tenant id are non-empty. Otherwise details stays an empty new object and the
        /// result is false.
        /// </summary>
        public bool SyncBasedOnOAuthDialog(out SyncClientOAuthDetails details) {
            details = new SyncClientOAuthDetails();
            this.SyncBasedOnProductInitialize();
            if (_syncUsersIsAzureAd && (_syncAzureAdGraphClient.clientId.Length > 0) && (_syncAzureAdGraphClient.tenantId.Length > 0)) {
                details.category = "Azure";
                details.clientId = _syncAzureAdGraphClient.clientId;
                details.tenantId = _syncAzureAdGraphClient.tenantId;
                details.options = _syncAzureAdGraphClient.options;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches directory users to local Azure AD users by account code and stores the directory
        /// id in attributeID wherever they differ. It runs at most once per three minutes, and a
        /// call inside that window returns true without doing any work. Any exception makes it
        /// return false.
        /// </summary>
        public bool SyncAzureIdAdjustmentWhereRequired(bool checkAllAccounts) {
            try {
                if (_syncNextSyncWindowShortIsAt3 > DateTime.Now) {
                    return true;
                }
                // The window moves forward before the slow directory fetch, so a call arriving
                // during it returns early. It moves again after the scan and after the updates, so
                // the three minutes count from the end of the work.
                _syncNextSyncWindowShortIsAt3 = DateTime.Now.Add(new TimeSpan(0, 3, 0));
                bool needRefresh = false;
                // An empty list is loaded first so the scans below have users to inspect.
                if (this.items.Count == 0) {
                    this.Load();
                }
                if (checkAllAccounts) {
                    needRefresh = true;
                } else {
                    // Without checkAllAccounts, the directory is only queried if some Azure AD
                    // user still has an empty attributeID. For example, if every Azure AD user
                    // already has an id, this returns false and makes no directory call.
                    for (int i = this.items.Count - 1; i >= 0; i--) {
                        if (this.items[i].isAzureAdUser && this.items[i].attributeID.Equals(System.Guid.Empty)) {
                            needRefresh = true;
                        }
                    }
                }
                _syncNextSyncWindowShortIsAt3 = DateTime.Now.Add(new TimeSpan(0, 3, 0));
                if (!needRefresh) {
                    return false;
                }

                // Fetches the full directory listing with the shared graph client; a failure here
                // is caught below and returns false.
                galrarix.Library.SecurityAzureAdUserListJs azureAdUserJs = galrarix.Library.Security.AzureAdUsersListGet(_syncAzureAdGraphClient);

                foreach (galrarix.Library.SecurityAzureAdUserItemJs azureAdUserJsItem in azureAdUserJs.value) {
                    for (int i = this.items.Count - 1; i >= 0; i--) {
                        if (this.items[i].isAzureAdUser) {
                            // The GroomAccount value is compared with the local code ignoring
                            // case, and every matching local entry is handled, so duplicate codes
                            // all get the same id.
                            if (azureAdUserJsItem.GroomAccount().Equals(this.items[i].code, StringComparison.OrdinalIgnoreCase)) {
                                // Compares the Guid's string form with the directory id and writes
                                // only when they differ, so a rerun with nothing changed makes no
                                // Update calls.
                                if (!this.items[i].attributeID.ToString().Equals(azureAdUserJsItem.id)) {
                                    Item item = this.items[i];
                                    item.attributeID = galrarix.Library.Data.ValGuid(azureAdUserJsItem.id);
                                    this.Update(item, true);
                                }
                            }
                        }
                    }
                }
                _syncNextSyncWindowShortIsAt3 = DateTime.Now.Add(new TimeSpan(0, 3, 0));
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Returns true whenever a window suppresses work. When product sync is inactive, only the
        /// Azure id adjustment runs, at most every ten minutes. Otherwise it passes a short window,
        /// a manual-LDAP skip and a 60-minute window before executing. setupRefresh bypasses the
        /// short window and the manual skip; forceRefresh bypasses only the 60-minute window.
        /// </summary>
        public bool SyncBasedOnProductCheck(Guid userSessionID, bool forceRefresh, bool setupRefresh) {
            if (!_syncUserInitializeDone) {
                SyncBasedOnProductInitialize();
            }

            if (_syncUsersActive == false) {
                if (_syncUsersIsAzureAd) {
                    if (!setupRefresh) {
                        if (_syncNextSyncWindowShortIsAt2 > DateTime.Now) {
                            return true;
                        }
                    }
                    // The ten-minute window is set both before and after the adjustment, so
                    // overlapping calls skip it and the interval counts from completion. The
                    // adjustment's own result is ignored.
                    _syncNextSyncWindowShortIsAt2 = DateTime.Now.Add(new TimeSpan(0, 10, 0));
                    this.SyncAzureIdAdjustmentWhereRequired(forceRefresh);
                    _syncNextSyncWindowShortIsAt2 = DateTime.Now.Add(new TimeSpan(0, 10, 0));
                }
                return true;
            }

            if (!setupRefresh) {
                if (_syncNextSyncWindowShortIsAt > DateTime.Now) {
                    return true;
                }
            }

            if (!setupRefresh) {
                // With [SyncManual] in the LDAP options, automatic sync stops once any LDAP user
                // exists in the list. An exception during this scan falls through to the normal
                // path.
                if ((_syncLdapOptions != null) && _syncLdapOptions.Contains("[SyncManual]")) {
                    try {
                        bool hasLdapUser = false;
                        for (int i = this.items.Count - 1; i >= 0; i--) {
                            if (this.items[i].isLDapUser == true) {
                                hasLdapUser = true;
                                break;
                            }
                        }
                        if (hasLdapUser) {
                            return true;
                        }
                    } catch { }
                }
            }

            if (!forceRefresh) {
                if (_syncNextSyncWindowIsAt > DateTime.Now) {
                    return true;
                }
            }
            // The 60-minute window is set before executing, whatever the outcome, so a failed sync
            // waits for the window or for forceRefresh.
            _syncNextSyncWindowIsAt = DateTime.Now.Add(new TimeSpan(0, 60, 0));
            // The short window is 120 seconds, or 300 when LDAP sync is on and the last LDAP list
            // has entries. For example, with 40 LDAP entries no further check starts for five
            // minutes unless setupRefresh is set.
            int secs = 120;  //default timeout is 120 seconds
            if (_syncUsersIsLdap == true) {
                if (_ldapLastList != null) {
                    if (_ldapLastList.items.Count > 0) {
                        secs = 300;
                    }
                }
            }
            _syncNextSyncWindowShortIsAt = DateTime.Now.Add(new TimeSpan(0, 0, secs));
            string errorMessage = "";
            return SyncBasedOnProductExecute(userSessionID, setupRefresh, out errorMessage);
        }

        /// <summary>
        /// Runs a detail query over every visible field of the users table and reports which result
        /// columns hold the password, group, email, two-factor flag and description; -1 means not
        /// found. If the product core is missing, it returns false with "OnStartup" and an empty
        /// Results.
        /// </summary>
        bool SyncBasedOnProductExecuteQuery(Guid userSessionID, out Results dataResults,
                out int descriptionIndex, out int passwordIndex, out int emailIndex, out int userGroup, out int twoFactorIndex, out string errorMessage) {
            descriptionIndex = -1;
            passwordIndex = -1;
            emailIndex = -1;
            userGroup = -1;
            twoFactorIndex = -1;

            dataResults = null;
            galrarix.Schema.Product.Item userProductItem = this._syncUserProductItem;
            if (userProductItem.core == null) {
                errorMessage = "OnStartup";
                dataResults = new Results();
                return false;
            }

            // This prefix stays in place, and each later failure reason is appended to it.
            errorMessage = "Cannot sync users based on Product " + userProductItem.description.getText();
            galrarix.Schema.Table.Item table = userProductItem.table.specialTables.users;
            galrarix.Query.Command.Item cmd = new galrarix.Query.Command.Item(QueryMode.Detail, userProductItem.codeUnique, table.code);
            galrarix.Query.Process process = new galrarix.Query.Process(_core);
            process._userSync = true;

            if (table.visible) {
                int ix = 0;
                int inull = 0;
                // The field hierarchy is synced with the product table first, so the walk sees its
                // current nodes.
                table.@field.hierarchy.Sync(userProductItem.table);
                foreach (Node node in table.@field.hierarchy.nodes) {
                    ix++;
                    if ((node.category == galrarix.Schema.Hierarchy.Category.Field) && node.@field.item.visible) {
                        // ix counts every node, not only fields, so the third OutputItem argument
                        // is 1 only when the first node is a visible field. If the first node is a
                        // folder, every output gets 0.
                        if (ix == 1) {
                            inull = ix;
                        } else {
                            inull = 0;
                        }
                        cmd.output.Add(new OutputItem("/" + node.@field.item.code, OutputFunction.None, inull));
                    }
                }
            }
            if (cmd.output.items.Count == 0) {
                errorMessage = errorMessage + " because there are no users defined in the Datamodel";
                return false;
            }
            // This first validation's result is ignored. The command is validated again after the
            // superField filter is added, and only that second result decides.
            process.Validate(userSessionID, cmd, ValidLevel.All);

            if (userProductItem.superField.active) {
                // The superField's default filter text is resolved for this session and command,
                // then the users are limited to rows whose superField equals the resolved value.
                string text = userProductItem.superField.item.behaviour.filter.defaultValue1;
                new Library.Resolver(userSessionID, userProductItem) { _queryItem = cmd }.Parse(ref text);
                cmd.filter.Add(new FilterItem(userProductItem.superField.item.code, FilterOperator.Equal, text));
            }

            if (!process.Validate(userSessionID, cmd, ValidLevel.All)) {
                errorMessage = errorMessage + cmd.status.message;
                return false;
            }

            if (!process.Execute(userSessionID, cmd, true, out dataResults)) {
                Debug.Log.EventLog(EventLogEntryType.Error, "Check the User Sync SQL as there is an error\r\n" + cmd.status.message);
                errorMessage = errorMessage + cmd.status.message;
                return false;
            }
            if (dataResults == null) {
                errorMessage = errorMessage + "dataset is null";
                return false;
            }
            // A query that returns no rows counts as failure, so an empty users table never
            // reports success.
            if (dataResults.row.items.Count == 0) {
                errorMessage = errorMessage + "no results returned";
                return false;
            }

            // Columns are classified in a fixed order: password, then group (caption only), then
            // mail, then two-factor (uniqueCode only), else description. A later matching column
            // overwrites an earlier index. Description needs an index above 0 and no "attr" in
            // uniqueCode. Example: codes code, desc, email, pwd give description 1, email 2,
            // password 3. A caption "Email Group" becomes the group column because group is tested
            // before mail.
            int columnIndex = 0;
            foreach (ColumnItem column in dataResults.column.items) {
                if (column.caption.ToLower().Contains("password") || (column.uniqueCode.ToLower().Contains("pass")) || (column.uniqueCode.ToLower().Contains("pwd"))) {
                    passwordIndex = columnIndex;
                } else if (column.caption.ToLower().Contains("group")) {
                    userGroup = columnIndex;
                } else if (column.caption.ToLower().Contains("mail") || (column.uniqueCode.ToLower().Contains("mail"))) {
                    emailIndex = columnIndex;
                } else if ((column.uniqueCode.ToLower().Contains("twofactor")) || (column.uniqueCode.ToLower().Contains("2fa")) || (column.uniqueCode.ToLower().Contains("two-factor"))) {
                    twoFactorIndex = columnIndex;
                } else {
                    if ((columnIndex > 0) && (!column.uniqueCode.ToLower().Contains("attr"))) {
                        descriptionIndex = columnIndex;
                    }
                }
                columnIndex++;
            }
            return true;
        }

        /// <summary>
        /// Inserts or updates one user's row in the users table. It returns true when no user
        /// product is set, or when writeback is off and the pwd field exists but is hidden;
        /// otherwise writeback being off returns false. Exceptions are logged and return false.
        /// </summary>
        public bool SyncBasedOnProductUserPasswordUpdate(Item syncUseritem) {
            try {
                if (_syncUserProductItem == null) {
                    return true;
                }
                galrarix.Schema.Product.Item userProductItem = this._syncUserProductItem;
                galrarix.Schema.Table.Item table = userProductItem.table.specialTables.users;
                if (!table.behaviour.allowWriteBack) {
                    if (table.@field.FindCode("pwd", out Schema.Field.Item field)) {
                        if (!field.visible) {
                            return true;
                        }
                    }
                    return false;
                }

                // The default account must be in this list because its stored password is needed
                // to open the service session below.
                if (!FindCode(this._syncDefaultUserItem.code, out Item defaultUseritem)) {
                    galrarix.Debug.Log.EventLog(EventLogEntryType.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nDefault User Account not found " + this._syncDefaultUserItem.code);
                    return false;
                }

                if(!table.behaviour.allowWriteBack) {
                    return false;
                }

                Guid userSessionID;
                if (SessionCreate(this._syncDefaultUserItem.code, defaultUseritem.password, 1, App.AppID.Service, "", "", "", out galrarix.Types.User.Details userDetails)) {
                    userSessionID = userDetails.userSessionID;
                } else {
                    galrarix.Debug.Log.EventLog(EventLogEntryType.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nFailed to create session");
                    return false;
                }

                galrarix.WriteBack.Generic writeResponse = new galrarix.WriteBack.Generic(_core);
                galrarix.Query.Command.Item cmd = new galrarix.Query.Command.Item(QueryMode.Detail, userProductItem.codeUnique, table.code);
                galrarix.Query.Process process = new galrarix.Query.Process(_core);
                process.Validate(userSessionID, cmd, ValidLevel.All);

                if (userProductItem.superField.active) {
                    string text = userProductItem.superField.item.behaviour.filter.defaultValue1;
                    new Library.Resolver(userSessionID, userProductItem) { _queryItem = cmd }.Parse(ref text);
                    cmd.filter.Add(new FilterItem(userProductItem.superField.item.code, FilterOperator.Equal, text));
                }

                // Builds the same output list as the query method, with null guards added. Any
                // visible field whose comment contains <WritebackPasswordSHA256> switches password
                // hashing to SHA-256.
                int ix = 0;
                int inull = 0;
                table.@field.hierarchy.Sync(userProductItem.table);
                bool isSha256Hash = false;
                foreach (Node node in table.@field.hierarchy.nodes) {
                    ix++;
                    if ((node.category == galrarix.Schema.Hierarchy.Category.Field) && (node.@field != null) && (node.@field.item != null) && node.@field.item.visible) {
                        if (ix == 1) {
                            inull = ix;
                        } else {
                            inull = 0;
                        }
                        cmd.output.Add(new OutputItem("/" + node.@field.item.code, OutputFunction.None, inull));
                        if (node.@field.item.comment.Contains("<WritebackPasswordSHA256>")) {
                            isSha256Hash = true;
                        }
                    }
                }

                // Values are appended in a fixed order (code, desc, group, email, pwd, attr), each
                // only when the display list has that path.
                writeResponse.GetDisplayList(userSessionID, cmd, out Types.Writeback.DisplayList displayList);

                Types.Writeback.DataRecordItem dataRecord = new Types.Writeback.DataRecordItem();

                if (displayList.FindCodePath("/code") != null) {
                    dataRecord.Add(galrarix.Library.Strings.FormatObject(syncUseritem.code));
                }
                if (displayList.FindCodePath("/desc") != null) {
                    dataRecord.Add(galrarix.Library.Strings.FormatObject(syncUseritem.description));
                }
                if (displayList.FindCodePath("/group") != null) {
                    if (syncUseritem.group == null) {
                        // A null group is written as an empty string rather than formatted.
                        dataRecord.Add("");
                    } else {
                        dataRecord.Add(galrarix.Library.Strings.FormatObject(syncUseritem.@group));
                    }
                }
                if (displayList.FindCodePath("/email") != null) {
                    dataRecord.Add(galrarix.Library.Strings.FormatObject(syncUseritem.email));
                }
                if (displayList.FindCodePath("/pwd") != null) {
                    if (isSha256Hash) {
                        // The password is always written as a hash, never as given: SHA-256 when a
                        // field is marked for it, SHA-1 otherwise.
                        dataRecord.Add(galrarix.Library.Data.HashSHA256(syncUseritem.password));
                    } else {
                        dataRecord.Add(galrarix.Library.Data.HashSHA1(syncUseritem.password));
                    }
                }
                if (displayList.FindCodePath("/attr") != null) {
                    // The attr column receives the literal text "<null>".
                    dataRecord.Add("<null>");
                }

                Types.Writeback.DataList dataList = new Types.Writeback.DataList(displayList);
                dataList.Add(dataRecord);
                // Access, update and insert are granted on the display list itself, so the write
                // can add a new row or change an existing one.
                dataList.displayList.accessGranted = true;
                dataList.displayList.allowUpdate = true;
                dataList.displayList.allowInsert = true;

                // A failed write is logged with the status message, and the session is closed
                // before the result is returned.
                bool ret = writeResponse.Execute(userSessionID, dataList, out Types.Writeback.StatusList statusList);
                if (ret == false) {
                    galrarix.Debug.Log.EventLog(EventLogEntryType.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nFailed to update password on user " + syncUseritem.code + "\r\n" + statusList.message);
                }

                SessionClose(userSessionID);
                return ret;
            } catch (Exception ex) {
                galrarix.Debug.Log.EventLog(EventLogEntryType.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message);
                return false;
            }
        }
    }
}
