using System;
using System.IO;
using galrarix.Library;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        #region Actions on the program's own parts: cached databases and tables, user sync, file to text, backup
        /// <summary>
        /// Finds the Sellarenlised Query database by its code and, when tableCode is given, its
        /// table, as 009 /mqtablerefresh looks them up.
        /// </summary>
        bool _SellarenlisedFind(TaskExecuteState state, string dbCode, string tableCode, out galrarix.SellarenlisedQuery.Database.Item dbItem, out galrarix.SellarenlisedQuery.Table.Item tableItem, out string errorMessage)
        {
            dbItem = null;
            tableItem = null;
            galrarix.SellarenlisedQuery.Database.List dbList;
            if (!_gateway.sellarenlisedQuery.DatabaseListGet(state.userSessionID, _serviceCode, out dbList, out errorMessage)) return false;
            if (!dbList.Find(dbCode, out dbItem))
            {
                errorMessage = "Invalid Sellarenlised Query Database: " + dbCode;
                return false;
            }
            if (tableCode == null) return true;
            if (!_gateway.sellarenlisedQuery.TableListGet(state.userSessionID, _serviceCode, dbItem.ID, out dbItem, out errorMessage)) return false;
            if (!dbItem.tables.Find(tableCode, out tableItem))
            {
                errorMessage = "Invalid Sellarenlised Query Table: " + dbCode + "." + tableCode;
                return false;
            }
            return true;
        }

        /// <summary>
        /// targetCode is the database's code. Its tables are refreshed as 009 /mqdatabaserefresh
        /// refreshes them (locked tables are left out), or with [ShrinkDb] in arguments the database
        /// is shrunk.
        /// </summary>
        public bool ExecuteSellarenlisedDatabase(TaskExecuteState state, out string errorMessage)
        {
            string dbCode = state.actionItem.targetCode.Trim();
            if (!state.ResolveParmComb(ref dbCode, out errorMessage)) return false;
            if (!_SellarenlisedFind(state, dbCode, null, out galrarix.SellarenlisedQuery.Database.Item dbItem, out _, out errorMessage)) return false;
            if (state.actionItem.arguments.Contains("[ShrinkDb]"))
                return _gateway.sellarenlisedQuery.DatabaseShrink(state.userSessionID, _serviceCode, dbItem.ID, out errorMessage);
            return _gateway.sellarenlisedQuery.DatabaseTablesRefreshAllData(state.userSessionID, _serviceCode, dbItem.ID, out errorMessage);
        }

        /// <summary>
        /// targetCode is "database.table": the database's code, a dot and the table's code, as the
        /// table lookup hands a chosen table back (TableLookup._selectTableUniqueCode). arguments
        /// "" refreshes the table, [ForceRefresh] clears it down and refills it (the lookup's
        /// complete refresh), [Cleardown] empties it, [Lock] and [Unlock] set its lock; a locked
        /// table's refresh or cleardown is refused, as the lookup refuses it. A refresh first sets
        /// the update options the editor stores (media offset, other filter parameters,
        /// _MQTableDeleteCriteria, _MQTableOutputOverride) through TableOptionsSet's tags.
        /// </summary>
        public bool ExecuteSellarenlisedTable(TaskExecuteState state, out string errorMessage)
        {
            string code = state.actionItem.targetCode.Trim();
            if (!state.ResolveParmComb(ref code, out errorMessage)) return false;
            int dot = code.LastIndexOf('.');
            if (dot <= 0 || dot == code.Length - 1)
            {
                errorMessage = "Sellarenlised Query Table is not given as database.table: " + code;
                return false;
            }
            string dbCode = code.Substring(0, dot);
            string tableCode = code.Substring(dot + 1);
            if (!_SellarenlisedFind(state, dbCode, tableCode, out galrarix.SellarenlisedQuery.Database.Item dbItem, out galrarix.SellarenlisedQuery.Table.Item tableItem, out errorMessage)) return false;
            string args = state.actionItem.arguments;
            if (args.Contains("[Lock]") || args.Contains("[Unlock]"))
                return _gateway.sellarenlisedQuery.TableOptionsSet(state.userSessionID, _serviceCode, dbItem.ID, tableItem.ID, args.Contains("[Lock]") ? "<_Lock_/>" : "<_Unlock_/>", out errorMessage);
            if (!tableItem.refresh.enabled)
            {
                errorMessage = "Sellarenlised Query Table " + code + " is locked";
                return false;
            }
            if (args.Contains("[Cleardown]"))
                return _gateway.sellarenlisedQuery.TableDataCleardown(state.userSessionID, _serviceCode, dbItem.ID, tableItem.ID, out errorMessage);

            string options = "";
            if (state.actionItem.media.Trim().Length > 0) options += "<_UpdateOffset:" + state.actionItem.media.Trim() + "_/>";
            if (Strings.GroomWhiteSpace(state.actionItem.other).Trim().Length > 0) options += "<_FilterParams:" + state.actionItem.other.Trim() + "_/>";
            string criteria = state.actionItem.parameters.FindValue("_MQTableDeleteCriteria", "").Trim();
            if (criteria.Length > 0) options += "<_DeleteParams:" + criteria + "_/>";
            string outputOverride = state.actionItem.parameters.FindValue("_MQTableOutputOverride", "").Trim();
            if (outputOverride.Length > 0) options += "<_OutputOverride:" + outputOverride + "_/>";
            if (options.Length > 0)
            {
                if (!state.ResolveParmComb(ref options, out errorMessage)) return false;
                if (!_gateway.sellarenlisedQuery.TableOptionsSet(state.userSessionID, _serviceCode, dbItem.ID, tableItem.ID, options, out errorMessage)) return false;
                // The options are kept with the table: the update takes the table as it is now.
                if (!_SellarenlisedFind(state, dbCode, tableCode, out dbItem, out tableItem, out errorMessage)) return false;
            }
            if (args.Contains("[ForceRefresh]") && tableItem.seed != null && tableItem.seed.queryItem != null)
            {
                if (tableItem.seed.queryItem.options == null) tableItem.seed.queryItem.options = new galrarix.Query.Command.Options();
                tableItem.seed.queryItem.options.hints += "<MQcleardown>";
            }
            return _gateway.sellarenlisedQuery.TableUpdate(state.userSessionID, _serviceCode, dbItem.ID, tableItem, null, false, true, false, out errorMessage);
        }

        /// <summary>
        /// Syncs the System Database's users from the source Site Setup names (LDAP, Entra ID or a
        /// product's user query), as Site Setup's manual sync does.
        /// </summary>
        public bool ExecuteUserSync(TaskExecuteState state, out string errorMessage)
        {
            if (_gateway.server.siteSetup.SyncBasedOnProductCheck(state.userSessionID, _serviceCode, "", out errorMessage)) return true;
            if (errorMessage.Length == 0) errorMessage = "Site Setup user sync failed";
            return false;
        }

        /// <summary>
        /// The text of the Word .docx or HTML file in targetCode, read as the scripts' IO_File reads
        /// them, saved to the text file in program and/or the task parameter named in arguments.
        /// Text Match 1 and 2 (_TextFileMatch1/2) pick the documents: one whose text lacks a given
        /// match (case ignored) is passed over, with nothing saved.
        /// </summary>
        public bool ExecuteFileToTextSaveAs(TaskExecuteState state, out string errorMessage)
        {
            string file = state.actionItem.targetCode.Trim();
            if (!ResolveFilePath(state, "", ref file, out errorMessage)) return false;
            string text;
            try
            {
                if (file.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
                    text = new WordDocxToText(file).ExtractText();
                else if (file.EndsWith(".htm", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                    text = Strings.HtmlTextLabelGet(File.ReadAllText(file), true);
                else
                {
                    errorMessage = "Not a Word .docx or HTML file: " + file;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = file + ": " + ex.Message;
                return false;
            }
            foreach (string match in new[] { state.actionItem.parameters.FindValue("_TextFileMatch1", "").Trim(), state.actionItem.parameters.FindValue("_TextFileMatch2", "").Trim() })
            {
                if (match.Length > 0 && text.IndexOf(match, StringComparison.OrdinalIgnoreCase) < 0) return true;
            }
            string saveAs = state.actionItem.program.Trim();
            if (saveAs.Length > 0)
            {
                if (!ResolveFilePath(state, "", ref saveAs, out errorMessage)) return false;
                try
                {
                    File.WriteAllText(saveAs, text);
                }
                catch (Exception ex)
                {
                    errorMessage = saveAs + ": " + ex.Message;
                    return false;
                }
            }
            string paramName = state.actionItem.arguments.Trim();
            if (paramName.Length > 0) state.taskParams.ValueSet(paramName, text);
            return true;
        }

        /// <summary>
        /// Backs up the program's data folders (Core.environment.directory: metadata, client
        /// settings, service resources), each under its own name, to targetCode + ".zip", or with
        /// _BackupZIP off copies them into the folder targetCode. The action's type is not checked:
        /// the main menu's Backup (009 WindowBackup) passes a FolderZip-typed action. The System
        /// Database is in none of these folders.
        /// </summary>
        public bool ExecuteBackup(TaskExecuteState state, out string errorMessage)
        {
            string target = state.actionItem.targetCode.Trim();
            if (!ResolveFilePath(state, "", ref target, out errorMessage)) return false;
            if (target.Length == 0)
            {
                errorMessage = "Backup has no Save As path";
                return false;
            }
            bool zip = Data.IsYes(state.actionItem.parameters.FindValue("_BackupZIP", "Y"));
            galrarix.Client.Settings.EnviromentDirectory directory = galrarix.Core.environment.directory;
            string folder = zip ? Files.TempFolderGet(App.instance.idNo, true, "Backup_" + Guid.NewGuid().ToString("N")) : Files.FolderGroomWithSlash(target);
            try
            {
                foreach (string[] part in new[] { new[] { "MetaData", directory.metaData }, new[] { "ClientSettings", directory.clientSettings }, new[] { "ServiceResources", directory.serviceResources } })
                {
                    if (part[1].Length > 0 && Directory.Exists(part[1])) Files.FolderCopy(part[1], folder + part[0]);
                }
                if (zip)
                {
                    if (File.Exists(target + ".zip")) File.Delete(target + ".zip");
                    Zip.CompressFolder(folder, target + ".zip", "", "JalraNex");
                }
            }
            catch (Exception ex)
            {
                errorMessage = target + ": " + ex.Message;
                return false;
            }
            finally
            {
                if (zip) Files.FolderDelete(folder);
            }
            return true;
        }
        #endregion
    }
}
