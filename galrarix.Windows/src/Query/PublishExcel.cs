/*
 * Publishes an Excel workbook as a publish item on the gateway service; the workbook can be a
 * local path or an http/https URL. Execute checks permission, downloads URL sources to a temp
 * .xlsx, then scans the service's publish list for active Excel items that import the same file,
 * matched either by full path or by workbook id plus file name. No match builds a new item and
 * opens QueryPublish, one match is used directly, and several let the user pick one or add a new
 * one. After confirmation, Yes commits a version bump and No opens QueryPublish on the chosen
 * item, while publishUniqueCode and errorMessage report the outcome back.
 */
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Query.Data;
using galrarix.Types;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class PublishExcel
    {
        #region -- Class Variables --

        private string _serviceCode = "";
        private Gateway.Main _gateway;
        private Guid _userSessionID;
        private Localization _localization = null;
        /// <summary>
        /// Filled only when Execute creates a brand-new item, and cleared at the start of every
        /// Execute, so an update of an existing item leaves it empty.
        /// </summary>
        public string publishUniqueCode = "";
        /// <summary>
        /// Reset at the start of Execute, then filled either here or through the out parameters of
        /// PublishListGet and PublishCommit, so after a false return it holds the latest failure
        /// text.
        /// </summary>
        public string errorMessage = "";
        /// <summary>
        /// Cached by SecurityCheckAccess after its first successful lookup, so later checks on the
        /// same instance reuse it instead of asking the gateway again.
        /// </summary>
        private galrarix.Types.Product.Item _userPermissionsSystemProductTypeItem;

        #endregion

        #region -- Constructors --


        /// <summary>
        /// With no localization the key itself is returned, so callers get readable key names such
        /// as "Publisher" instead of translated text.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;

            else return _localization.GetText(text);

        }

        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart(Array.Empty<char>());

            else return _localization.GetText(text, p1);

        }
        /// <summary>
        /// Returns false only on an explicit denial: the cached System product item lacks
        /// Permissions(15) and the current user is not an admin. In that case the denial text is
        /// stored in errorMessage and shown in a message box.
        /// </summary>
        private bool SecurityCheckAccess()
        {
            try
            {
                if (_userPermissionsSystemProductTypeItem == null)
                {
                    if (_gateway.schema.product.GetItem(_userSessionID, _serviceCode, "System", out _userPermissionsSystemProductTypeItem) == false) return true;
                }
                if (_userPermissionsSystemProductTypeItem == null) return true;

                // Either the permission flag or admin status is enough to pass; both must be
                // missing for a denial.
                if (_userPermissionsSystemProductTypeItem.Permissions(15) == false && _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID) == false)
                {
                    this.errorMessage = LanguageTextGet("SecurityAccessDenied");
                    System.Windows.Forms.MessageBox.Show(this.errorMessage, LanguageTextGet("Publisher"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                return true;
            }
            catch
            {
                return true;
            }


        }


        /// <summary>
        /// No work happens here: the gateway, session, service code and localization are only
        /// stored for later use by Execute.
        /// </summary>
        public PublishExcel(Guid userSessionID, string serviceCode, Gateway.Main gateway, Localization localization)
        {
            _serviceCode = serviceCode;
            _userSessionID = userSessionID;
            _gateway = gateway;
            _localization = localization;
        }

        #endregion

        #region -- Methods --

        public bool Execute(string filePath, string title, string workbookId, bool openInBrowerAfterUpdate)
        {
            // Both outputs are cleared first, so values left over from an earlier call never leak
            // into this result.
            this.publishUniqueCode = "";
            this.errorMessage = "";
            filePath = filePath.Trim();

            // A null workbookId is turned into an empty string, and an empty id later disables the
            // workbook-id match rule completely.
            if (workbookId == null) workbookId = "";
            workbookId = workbookId.Trim();

            // Stays empty unless a URL is downloaded; the finally block deletes this path only
            // when it is non-empty.
            string fileLocal = "";
            // Local file processing

            try
            {
                #region -- Security --
                // The security check runs before any download or gateway listing, so a denied user
                // triggers no network or file work.
                if (this.SecurityCheckAccess() == false) return false;

                #endregion


                #region -- Ensure the file is valid and truely imports --


                if (filePath.ToLower().StartsWith("http://") || filePath.ToLower().StartsWith("https://"))
                {
                    try
                    {
                        // File downloading
                        string url = filePath;
                        byte[] data;
                        byte[] buffer = new byte[4096];
                        string fileNameOnly = Strings.MidZ(url, url.LastIndexOf("/"), 1000).Trim();
                        if (fileNameOnly.Contains("\\")) fileNameOnly = Strings.MidZ(url, fileNameOnly.LastIndexOf("\\"), 1000).Trim();

                        // ".xlsx" and ".xlsm" are removed before ".xls". Otherwise "book.xlsx"
                        // would first lose ".xls" and be left as "bookx". Replace works anywhere
                        // in the name, not just at the end.
                        fileNameOnly = Files.GroomInvalidFileNameChars(fileNameOnly).Replace(".xlsx", "").Replace(".xlsm", "").Replace(".xls", "").Replace(".XLSM", "").Replace(".XLSX", "").Replace(".XLS", "");

                        // A name of two characters or fewer is replaced by the first 12 characters
                        // of the SHA-1 hash of the lowercased URL, so the temp file name depends
                        // only on the URL.
                        if (fileNameOnly.Length <= 2)
                        {
                            fileNameOnly = Strings.MidZ(Data.HashSHA1(filePath.ToLower()), 0, 12);
                        }

                        // The download is always saved with an .xlsx extension, whatever the
                        // extension in the source URL.
                        fileLocal = Files.TempPathGet(App.instance.code, true, fileNameOnly, ".xlsx");

                        WebRequest webRequest = WebRequest.Create(filePath);

                        // The request authenticates with the current Windows user's default
                        // network credentials and sends them up front.
                        webRequest.UseDefaultCredentials = true;
                        webRequest.PreAuthenticate = true;
                        webRequest.Credentials = CredentialCache.DefaultNetworkCredentials;

                        using (WebResponse webResponse = webRequest.GetResponse())
                        {
                            using (System.IO.Stream stream = webResponse.GetResponseStream())
                            {
                                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                                {
                                    int count = 0;
                                    // Copies the response in 4096-byte chunks until Read returns
                                    // 0. The final Write of zero bytes adds nothing to the stream.
                                    do
                                    {
                                        count = stream.Read(buffer, 0, buffer.Length);
                                        ms.Write(buffer, 0, count);
                                    } while (count != 0);

                                    data = ms.ToArray();
                                }

                            }
                        }

                        System.IO.File.WriteAllBytes(fileLocal, data);

                        // From here on filePath points at the local temp copy, so the file checks
                        // and matching below all use that path.
                        filePath = fileLocal;
                    }
                    catch (Exception e)
                    {
                        // Any download or write failure ends Execute with false, showing the URL
                        // together with the exception message.
                        this.errorMessage = LanguageTextGet("FileDoesNotExist") + "\r\n" + filePath + "\r\n\r\n" + e.Message;
                        MessageBox.Show(this.errorMessage, LanguageTextGet("FilePath"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                }

                // This runs for both local and downloaded files; a missing file stops the run
                // before the publish list is read.
                if (!System.IO.File.Exists(filePath))
                {
                    this.errorMessage = LanguageTextGet("FileDoesNotExist") + "\r\n" + filePath;
                    MessageBox.Show(this.errorMessage, LanguageTextGet("FilePath"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                #endregion

                // Get code from pre-existing file import

                string author = _gateway.server.user.GetCurrentUserDescription(_userSessionID, true);

                // Falls back to the user code when the user has no description, so the author is
                // not left empty.
                if (string.IsNullOrEmpty(author))
                {
                    author = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                }

                string email = _gateway.server.user.GetCurrentUserEmail(_userSessionID);

                galrarix.Query.Publish.Item pitem = null;
                galrarix.Query.Publish.List results = new galrarix.Query.Publish.List();


                galrarix.Query.Publish.Item uitem = null;
                bool uitemUnique = true;

                galrarix.Query.Publish.Item uitemFile = null;
                bool uitemFileUnique = true;

                // Without the service's publish list no match can be made, so a failure is logged
                // and Execute returns false.
                if (_gateway.query.PublishListGet(_userSessionID, _serviceCode, out galrarix.Query.Publish.List outputs, out this.errorMessage) == false)
                {
                    galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, this.errorMessage);
                    return false;
                }

                string fileLocalFileName = System.IO.Path.GetFileName(filePath);

                // Collects distinct non-empty group names, compared with case-sensitive
                // current-culture rules, and hands them to the QueryPublish dialog for group
                // selection.
                List<string> groupList = new List<string>();
                foreach (galrarix.Query.Publish.Item item in outputs.items)
                {
                    if (item.group.Length > 0)
                    {
                        bool found = false;
                        foreach (string m in groupList)
                        {
                            if (m.Equals(item.group, StringComparison.CurrentCulture))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found == false) groupList.Add(item.group);
                    }

                    // Only active Excel items with an import file name take part in matching; all
                    // other items only contribute their group.
                    if (item.excel != null && item.excel.Active() && !string.IsNullOrEmpty(item.excel.importFileName))
                    {
                        // Rule one is a case-insensitive match on the full import path. Every hit
                        // goes into results; uitem tracks a single preferred hit, giving priority
                        // to the current author.
                        if (item.excel.importFileName.Equals(filePath, StringComparison.OrdinalIgnoreCase))
                        {
                            results.Add(item);
                            // Once a tie has been found, uitemUnique stays false and later path
                            // matches are still added to results but are never chosen as uitem.
                            if (uitemUnique == false)
                            {
                                // Skip all matches - dups
                            }
                            else if (uitem == null)
                            {
                                uitem = item;
                            }
                            else if (item.author.Equals(author, StringComparison.OrdinalIgnoreCase) && !(uitem.author.Equals(author)))
                            {
                                // Priority to the imports made by author
                                uitem = item;
                            }
                            else if (!item.author.Equals(author, StringComparison.OrdinalIgnoreCase) && uitem.author.Equals(author))
                            {
                                // Skip - opitimal is already been captured
                            }
                            else
                            {
                                // Skip DUP - NOT confirmed
                                uitem = null;
                                // Example: two path matches by other authors leave uitem null and
                                // mark the path rule as ambiguous.
                                uitemUnique = false;
                            }
                        }
                        else if ((workbookId.Length > 0) && item.excel.workbookId.Equals(workbookId, StringComparison.OrdinalIgnoreCase) && (System.IO.Path.GetFileName(filePath).Equals(System.IO.Path.GetFileName(item.excel.importFileName), StringComparison.OrdinalIgnoreCase)))
                        {
                            results.Add(item);
                            if (uitemFileUnique == false)
                            {
                                // Skip all matches - dups
                            }
                            else if (uitemFile == null)
                            {
                                uitemFile = item;
                            }
                            else
                            {
                                // Skip DUP - NOT confirmed
                                uitemFile = null;
                                // A second workbook-id match makes this rule ambiguous, just as on
                                // the path rule.
                                uitemFileUnique = false;
                            }
                        }


                    }
                }

                // The loop runs at most twice. It breaks once an item is chosen, and loops again
                // only when the user picks <NEW>, which empties results so the next pass creates a
                // new item.
                while (true)
                {
                    if (results.items.Count == 0)
                    {
                        // The code is "Q" followed by twelve digits built from a two-digit year,
                        // month, day, hour, minute and second.
                        string code = "Q" + DateTime.Now.ToString("yyMMddhhmmss");
                        pitem = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Excel", code, "", "");
                        this.publishUniqueCode = pitem.codeUnique; // To be returned to host caller when expected to produce a unique code for a hub
                        pitem.title = title.Trim();
                        // A blank title falls back to the file name without its extension.
                        if (pitem.title == "") pitem.title = System.IO.Path.GetFileNameWithoutExtension(filePath);
                        pitem.author = author;
                        pitem.email = email;

                        // A new item starts with an aggregation query over System/Company that
                        // outputs only /Name.
                        galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Aggregation, "System", "Company");
                        queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Name"));
                        pitem.queryItem = queryItem;

                        // The version starts at 0.0.0 and the item is created disabled for no one:
                        // enable is true and legacy mode is off.
                        pitem.version = new Schema.Version(0, 0, 0, "");
                        pitem.report.DefaultTypeSet("Excel");
                        pitem.excel = new galrarix.Query.Publish.Excel();
                        pitem.excel.enable = true;
                        pitem.excel.importFileName = filePath;
                        pitem.excel.workbookId = workbookId;
                        pitem.excel.isLegacy = false;

                        pitem.excel.OptionsAdd("ToolBar", false);
                        // The workbook bytes are loaded into the item's buffer; if this fails the
                        // run stops before anything is published.
                        if (pitem.excel.LoadFileIntoBuffer(filePath) == false)
                        {
                            this.errorMessage = "Failed to load file: " + filePath;
                            MessageBox.Show(this.errorMessage, LanguageTextGet("Error") + ":" + pitem.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        galrarix.Library.KendoExcelLib e = new galrarix.Library.KendoExcelLib();

                        string withMe = e.ProcessHtmlMainGet(); //Json to be loaded background

                        // Runs the Excel processor over the file with no session or core. Any
                        // import problems it gathers in _errors are shown to the user, but they do
                        // not stop the publish.
                        e.ProcessWebPage(System.Guid.Empty, "", null, "", filePath, withMe, pitem.codeUnique, "", pitem.excel.options);

                        if (string.IsNullOrEmpty(e._errors) == false)
                        {
                            Windows.Misc.EditText textWindow = new Windows.Misc.EditText(LanguageTextGet("ImportErrosAndUnsupported") + ": " + System.IO.Path.GetFileName(filePath), e._errors);
                            textWindow.ShowDialog();
                        }

                        // For a new item the QueryPublish dialog is opened with true, and Execute
                        // returns true whatever the dialog's result.
                        using (QueryPublish queryPublish = new QueryPublish(_gateway, _userSessionID, _serviceCode, pitem, groupList, true))
                        {
                            queryPublish.ShowDialog();
                        }

                        GC.Collect();

                        return true;
                    }
                    // Results are used directly only when exactly one item matched across both
                    // rules. Any larger count falls through to the picker, even if uitem or
                    // uitemFile is set.
                    if ((uitem != null) && (results.items.Count == 1))
                    {
                        // Only one item in results and 
                        // Allow update - with confirmation
                        pitem = uitem;
                    }
                    else if ((uitemFile != null) && (results.items.Count == 1))
                    {
                        // Only one item in results and 
                        // Allow update - with confirmation
                        pitem = uitemFile;
                    }
                    else
                    {
                        pitem = null;
                        bool addNew = false;
                        List<galrarix.Windows.Lookup.Item> itemList = new List<galrarix.Windows.Lookup.Item>();

                        // Frozen so user can decide - as : /Name check does NOT provide an exact match
                        foreach (galrarix.Query.Publish.Item item in results.items)
                        {
                            // The row symbol shows whether the item is owner-locked ("Lock") or
                            // open ("Global").
                            string symbol = "Global";
                            if (item.security.ownerLocked) symbol = "Lock";
                            galrarix.Windows.Lookup.Item lItem = new galrarix.Windows.Lookup.Item(item.codeUnique, item.codeUnique + " / " + item.title + " / " + item.author + " / " + item.excel.importFileName, symbol, item);
                            itemList.Add(lItem);
                        }
                        {
                            // The extra <NEW> row carries a fresh Publish.Item. An empty code on
                            // the selected item is how the loop below recognises this row.
                            galrarix.Windows.Lookup.Item lItem = new galrarix.Windows.Lookup.Item("<NEW>", "<" + LanguageTextGet("ItemAddNew") + ">", "Plus", new galrarix.Query.Publish.Item());
                            itemList.Add(lItem);
                            galrarix.Windows.Lookup.List winnerList = new galrarix.Windows.Lookup.List(LanguageTextGet("ItemSelectForUpdate"), itemList, null, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);
                            winnerList._hideCopy = true;
                            winnerList._singleSelect = true; // When checking single items, others will be unchecked
                            // Closing the picker without OK cancels the whole publish.
                            if (winnerList.ShowDialog() != DialogResult.OK) return false;
                            for (int i = 0; i < itemList.Count; i++)
                            {
                                if (itemList[i].selected)
                                {
                                    galrarix.Query.Publish.Item item2 = itemList[i].tag as galrarix.Query.Publish.Item;
                                    if (item2 != null)
                                    {
                                        pitem = item2;
                                        // A selected item with a code ends the search; otherwise
                                        // the <NEW> row was picked.
                                        if (pitem.code.Length > 0) break;
                                        else
                                        {
                                            // <NEW>
                                            results.items.Clear(); // Force reselection
                                            addNew = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (addNew) continue;
                    }
                    break;
                }

                // Confirm here
                var r = MessageBox.Show(LanguageTextGet("DataUpdateTheFollowingConfirm") + "\r\n\r\n"
                + LanguageTextGet("Code") + ": " + pitem.codeUnique + "\r\n"
                + LanguageTextGet("Title") + ": " + pitem.title + "\r\n"
                + LanguageTextGet("Author") + ": " + pitem.author + "\r\n"
                + LanguageTextGet("Version") + ": " + pitem.version.ToString(true), LanguageTextGet("Publisher") + " - " + LanguageTextGet("DataUpdate"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel stops here. Yes commits straight to the service and No opens the publish
                // dialog for the chosen item; both continue through the steps below.
                if (r == DialogResult.Cancel) return false;
                // An owner-locked item may be updated only by an admin or by the user whose code
                // matches security.userName, compared case-insensitively.
                if (pitem.security.ownerLocked && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID) &&
                    !pitem.security.userName.Equals(_gateway.server.user.GetCurrentUserCode(_userSessionID), StringComparison.OrdinalIgnoreCase))
                {
                    System.Windows.Forms.MessageBox.Show(LanguageTextGet("SecurityItemEditByOwnerOrAdminOnly"), LanguageTextGet("SecurityPermissions") + ": " + pitem.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // Update paramas
                if (string.IsNullOrEmpty(pitem.excel.workbookId))
                {
                    // A stored workbookId is never overwritten; it is filled from the argument
                    // only when the item has none.
                    pitem.excel.workbookId = workbookId;
                }

                // The chosen existing item always gets the current file contents reloaded, even
                // when the match came from the workbook id in a different folder.
                if (pitem.excel.LoadFileIntoBuffer(filePath) == false)
                {
                    this.errorMessage = "Failed to load file: " + filePath;
                    MessageBox.Show(this.errorMessage, LanguageTextGet("Error") + ":" + pitem.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Items whose options contain "[FileLink]" keep no file bytes: the buffer is
                // cleared right after loading.
                if (pitem.excel.options.Contains("[FileLink]")) pitem.excel.buffer = null;

                // Each update by someone other than the original author adds a line "author -
                // timestamp" to history, separated from earlier lines by a newline.
                if (pitem.author.Equals(author, StringComparison.OrdinalIgnoreCase) == false)
                {
                    if (pitem.history == null) pitem.history = "";
                    if (pitem.history.Length > 0) pitem.history += "\n";
                    pitem.history += author + " - " + DateTime.Now.ToString() + "\n";
                }

                galrarix.Library.KendoExcelLib g = new galrarix.Library.KendoExcelLib();

                string withMeb = g.ProcessHtmlMainGet(); //Json to be loaded background

                // Unlike the new-item path, this run passes the gateway's local core to the
                // processor.
                g.ProcessWebPage(System.Guid.Empty, "", _gateway.coreLocal, "", filePath, withMeb, pitem.codeUnique, "", pitem.excel.options);

                if (string.IsNullOrEmpty(g._errors) == false)
                {
                    Windows.Misc.EditText textWindow = new Windows.Misc.EditText(LanguageTextGet("ImportErrosAndUnsupported") + ": " + System.IO.Path.GetFileName(filePath), g._errors);
                    textWindow.ShowDialog();
                }

                if (r == DialogResult.Yes)
                {
                    if (pitem.version == null) pitem.version = new Schema.Version();
                    // Bumps the build number. Example: build 999 becomes 1000, which is over 999,
                    // so minor goes up by one and build resets to 1.
                    pitem.version.build++;
                    if (pitem.version.build > 999)
                    {
                        pitem.version.minor++;
                        pitem.version.build = 1;
                    }
                    pitem.version.lastModified = DateTime.Now;
                    // The committing user becomes security.userName, which also makes them the
                    // owner checked on later owner-locked updates.
                    pitem.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                    galrarix.Gateway.Server.User.SessionItem session;
                    _gateway.server.user.sessions.FindID(_userSessionID, out session);

                    // A user token is attached only when the session and its user details can be
                    // found; otherwise the item keeps its previous token.
                    if (session != null && session.userDetails != null)
                    {
                        pitem.security.userToken = galrarix.Server.User.List.UserTokenCreate(session.userDetails, "!!!", 14398560);
                    }

                    // A failed commit shows the gateway's message and returns false, and the
                    // browser is not opened.
                    if (_gateway.query.PublishCommit(_userSessionID, _serviceCode, pitem, out this.errorMessage) == false)
                    {
                        MessageBox.Show(this.errorMessage, LanguageTextGet("Error") + ":" + pitem.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    if (openInBrowerAfterUpdate)
                    {
                        try
                        {
                            string serviceUrl = "";
                            int target = _gateway.getTarget(_serviceCode);
                            // Only target values other than -1 and -99 index coreRemote. For the
                            // others serviceUrl stays empty and UrlQuery gets an empty base.
                            if (target != -1 && target != -99) serviceUrl = _gateway.coreRemote.items[target].externalRestUrl;
                            string url = galrarix.Query.Library.Publish.UrlQuery(serviceUrl, galrarix.Query.Publish.OutputType.Report, pitem.codeUnique, pitem.security.accessCode);


                            // Opens the report URL with the shell's default handler. Any failure
                            // here is swallowed, so Execute still returns true after a successful
                            // commit.
                            System.Diagnostics.ProcessStartInfo startinfo = new System.Diagnostics.ProcessStartInfo(url);
                            System.Diagnostics.Process.Start(startinfo);
                        }
                        catch { }
                    }
                }
                else
                {
                    // Choosing No leaves the commit to the QueryPublish dialog, opened with false
                    // for an existing item.
                    using (QueryPublish queryPublish = new QueryPublish(_gateway, _userSessionID, _serviceCode, pitem, groupList, false))
                    {
                        queryPublish.ShowDialog();
                    }

                    GC.Collect();
                }

                return true;
            }

            catch (Exception e1)
            {
                // Unexpected exceptions are logged with this class and method name, and Execute
                // returns false.
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e1.Message);
                return false;

            }
            finally
            {
                try
                {
                    // Deletes the downloaded temp copy on every exit path, including early
                    // returns; delete errors are ignored.
                    if (fileLocal.Length > 0) System.IO.File.Delete(fileLocal);
                }
                catch { }
            }


        }
        #endregion
    }
}
