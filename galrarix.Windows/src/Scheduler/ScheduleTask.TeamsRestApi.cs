/*
 * Edit handlers for a scheduler task form: they copy Teams, webhook, web page and writeback
 * settings from the controls into the current action item, and they build the REST and webhook
 * URLs that run the task remotely. Most edit handlers do nothing while _displayTaskActionItem is
 * set or no action row view exists. When they do store a value, they write it into _taskActionItem
 * or its parameters and then call DisplayActionRow to refresh that row. The client secret handler
 * chooses or creates a feed key, stores its token in _secretClientUseToken and then calls
 * DisplaySecurityWebhookUrl, which reads that token back when it builds the URLs and auth header.
 * The day and month trigger checkboxes all send their changes to
 * DisplayTriggerServiceTimerRelatedAttributes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Types;
using galrarix.Types.Product;
using galrarix.Types.Scheduler;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
       
        /// <summary>
        /// Stores the Teams post content in the action item's program field, not in its parameters,
        /// and then redraws the action row.
        /// </summary>
        private void txActionMsTeamsMesPostContent_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // This guard returns early while _displayTaskActionItem is true or there is no row
                // view, so no value is written to _taskActionItem at that time.
                if (_displayTaskActionItem || _taskActionItemView == null) { return; }

                // The stored value is trimmed but the text box is left as typed, so the box and
                // the stored value can differ by leading or trailing spaces.
                _taskActionItem.program = txActionMsTeamsMesPostContent.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                // Errors are reported by the full type name plus method name and the exception
                // message; the handler then returns with the item possibly half updated.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Opens the web header authentication dialog, limited to AzureGraph, for the token kept in
        /// the action parameter _MsTeamsAuth, then colours the button to show how complete the
        /// chosen authentication is.
        /// </summary>
        private void btActionMsTeamsAuthenication_Click(object sender, EventArgs e) 
        {
            // This guard sits outside the try, unlike the sibling handlers, but it only reads
            // fields and cannot throw.
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }


            try
            {
                string userCodeSession = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                bool userCodeIsAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);

                // An action with no _MsTeamsAuth parameter yet passes an empty token, so the
                // dialog starts with no selection.
                string authToken = _taskActionItem.parameters.FindValue("_MsTeamsAuth", "");

                // The dialog key joins the form's unique code and the action code with '/', so
                // each action of each task gets its own key.
                galrarix.Windows.Security.WebHeaderAuthentication m = new Security.WebHeaderAuthentication(_userSessionID, _gateway, _serviceCode, authToken, userCodeSession, this.GetUniqueCode() + "/" + _taskActionItem.code, userCodeIsAdmin,_localization);
                m._restrictTo = "AzureGraph";
                // The token and button colour change only on OK; cancelling keeps the old
                // parameter value and colour.
                if (m.ShowDialog() == DialogResult.OK)
                {
                    authToken = m._resultToken;
                    _taskActionItem.parameters.ValueSet("_MsTeamsAuth", authToken, true);

                    // Salmon means the returned auth type is not AzureGraph, Yellow means
                    // AzureGraph with an empty client ID or tenant ID, and PaleGreen means both
                    // IDs are present.
                    if (m._auth.AuthTypeGet() != galrarix.Library.AuthenticationTypes.AuthType.AzureGraph && m._auth.AuthTypeGet() != galrarix.Library.AuthenticationTypes.AuthType.AzureGraph)
                    {
                        btActionMsTeamsAuthenication.BackColor = Color.Salmon;
                    }
                    else if (m._auth.clientID.Length == 0 || m._auth.tenantID.Length == 0)
                    {
                        btActionMsTeamsAuthenication.BackColor = Color.Yellow;
                    }
                    else
                    {
                        btActionMsTeamsAuthenication.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the response parameter name after CodeGroomForInvalidChars and trimming, then
        /// shows the groomed text in the box.
        /// </summary>
        private void txActionMsTeamsResponseParamName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayTaskActionItem || _taskActionItemView == null) { return; }

                // Grooming comes before Trim, so whitespace that grooming leaves at either end is
                // also removed before the value is stored.
                string k = galrarix.Library.Strings.CodeGroomForInvalidChars(txActionMsTeamsResponseParamName.Text).Trim();
                _taskActionItem.parameters.ValueSet("_MsTeamsResponseParamName",k);
                // Setting Text from inside its own TextChanged handler raises the event again when
                // the text changes, so this handler runs a second time with the groomed string as
                // input.
                txActionMsTeamsResponseParamName.Text = k;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the response file name, trimmed, in the _MsTeamsResponseFileName parameter and
        /// redraws the row.
        /// </summary>
        private void txActionMsTeamsResponseFileName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayTaskActionItem || _taskActionItemView == null) { return; }

                _taskActionItem.parameters.ValueSet("_MsTeamsResponseFileName", txActionMsTeamsResponseFileName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Passes the post content through ReferenceValueLookup and writes the result back only
        /// when the lookup returns true. The TextChanged handler then stores it.
        /// </summary>
        private void btActionMsTeamsMesPostContent_Click(object sender, EventArgs e)
        {
            try
            {
                string k = txActionMsTeamsMesPostContent.Text;
                // The false argument and the lookup itself live elsewhere; this code relies only
                // on the bool result and on k possibly being replaced through ref.
                if (ReferenceValueLookup(false, ref k))
                {
                    txActionMsTeamsMesPostContent.Text = k;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same reference lookup flow as for the post content, applied to the message subject box.
        /// </summary>
        private void btActionMsTeamsMesSubject_Click(object sender, EventArgs e)
        {
            try
            {
                string k = txActionMsTeamsMesSubject.Text;
                if (ReferenceValueLookup(false, ref k))
                {
                    txActionMsTeamsMesSubject.Text = k;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same reference lookup flow, applied to the message priority box.
        /// </summary>
        private void btActionMsTeamsMesPrioity_Click(object sender, EventArgs e)
        {
            try
            {
                string k = txActionMsTeamsMesPrioity.Text;
                if (ReferenceValueLookup(false, ref k))
                {
                    txActionMsTeamsMesPrioity.Text = k;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same reference lookup flow, applied to the message content box.
        /// </summary>
        private void btActionMsTeamsMesContent_Click(object sender, EventArgs e)
        {
            try
            {
                string k = txActionMsTeamsMesContent.Text;
                if (ReferenceValueLookup(false, ref k))
                {
                    txActionMsTeamsMesContent.Text = k;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Lets the user pick the response file in the shared openFileDialog. The dialog starts at
        /// the current name, and the chosen path is passed through
        /// FilterPathAdjustForFolderDefault.
        /// </summary>
        private void btActionMsTeamsResponseFileName_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = LanguageTextGet("FileName");
                this.openFileDialog.Filter = LanguageTextGet("FilesAll") + " (*.*)|*.*";
                this.openFileDialog.FileName = txActionMsTeamsResponseFileName.Text;

                // Cancelling leaves the box unchanged. Accepting sets Text, which raises
                // TextChanged, and that handler stores the parameter.
                if (this.openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }
                txActionMsTeamsResponseFileName.Text = FilterPathAdjustForFolderDefault(this.openFileDialog.FileName);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reference lookup for the response file name, the text alternative to browsing with the
        /// dialog above.
        /// </summary>
        private void btActionMsTeamsResponseFileName2_Click(object sender, EventArgs e)
        {
            try
            {
                string k = txActionMsTeamsResponseFileName.Text;
                if (ReferenceValueLookup(false, ref k))
                {
                    txActionMsTeamsResponseFileName.Text = k;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Inserts a file reference into the webhook post data at the caret. If the chosen file is
        /// already a task resource, the user can choose to insert a resource import tag instead.
        /// </summary>
        private void btActionWebhookPostDataLookup2_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = LanguageTextGet("PostContent");
                this.openFileDialog.Filter = "JSON (*.json)|*.json|XML (*.xml)|*.xml|Text txt (*.txt)|*.txt|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                // FileName is cleared so the shared dialog does not open on a file picked by
                // another button.
                this.openFileDialog.FileName = "";

                if (this.openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }

                string r = FilterPathAdjustForFolderDefault(this.openFileDialog.FileName);
                // An empty adjusted path inserts nothing.
                if (r.Length == 0) { return; }

                try
                {
                    // Resources with an empty code or path are skipped. Paths are compared without
                    // regard to case, so C:\A.json matches c:\a.json.
                    foreach (TaskResourceItem ri in _taskItem.resources.items)
                    {
                        if (ri.code.Length == 0 || ri.path.Length == 0) { continue; }
                        if (ri.path.Equals(r, StringComparison.OrdinalIgnoreCase))
                        {
                            // Answering No does not stop the loop, so every other resource with
                            // the same path asks again. Only a Yes returns early.
                            if (MessageBox.Show("This file path is already in Task Resources" + "\r\n" + "Do you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                            {
                                // The Yes branch keeps the current selection and appends a new
                                // line plus the tag. With "abc" selected and resource code R1, the
                                // text becomes "abc\r\n<ResourceImport=R1/>".
                                txActionWebhookPostData.SelectedText = txActionWebhookPostData.SelectedText + "\r\n" + "<ResourceImport=" + ri.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch { }

                txActionWebhookPostData.SelectedText = "<file=" + r + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same resource or file insertion flow as the webhook post data, applied to the Teams
        /// message content with HTML and text filters.
        /// </summary>
        private void btActionMsTeamsMesContent2_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = LanguageTextGet("Message");
                this.openFileDialog.Filter = "HTML (*.html)|*.html|Text txt (*.txt)|*.txt|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                this.openFileDialog.FileName = "";

                if (this.openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }

                string r = FilterPathAdjustForFolderDefault(this.openFileDialog.FileName);
                if (r.Length == 0) { return; }

                try
                {
                    foreach (TaskResourceItem ri in _taskItem.resources.items)
                    {
                        if (ri.code.Length == 0 || ri.path.Length == 0) { continue; }
                        if (ri.path.Equals(r, StringComparison.OrdinalIgnoreCase))
                        {
                            if (MessageBox.Show("This file path is already in Task Resources" + "\r\n" + "Do you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                            {
                                // As in the webhook case, Yes appends the import tag after the
                                // selected text instead of replacing it.
                                txActionMsTeamsMesContent.SelectedText = txActionMsTeamsMesContent.SelectedText + "\r\n" + "<ResourceImport=" + ri.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch { }


                // This replaces the selection with the file tag, so any selected text is lost.
                txActionMsTeamsMesContent.SelectedText = "<file=" + r + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same insertion flow for the Teams post content. FileName is not cleared here, so the
        /// dialog opens on whatever name the shared openFileDialog last held.
        /// </summary>
        private void btActionMsTeamsMesPostContent2_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = LanguageTextGet("PostContent");
                this.openFileDialog.Filter = "JSON (*.json)|*.json|XML (*.xml)|*.xml|Text txt (*.txt)|*.txt|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";


                if (this.openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }

                string r = FilterPathAdjustForFolderDefault(this.openFileDialog.FileName);
                if (r.Length == 0) { return; }

                try
                {
                    foreach (TaskResourceItem ri in _taskItem.resources.items)
                    {
                        if (ri.code.Length == 0 || ri.path.Length == 0) { continue; }
                        if (ri.path.Equals(r, StringComparison.OrdinalIgnoreCase))
                        {
                            if (MessageBox.Show("This file path is already in Task Resources" + "\r\n" + "Do you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                            {
                                txActionMsTeamsMesPostContent.SelectedText = txActionMsTeamsMesPostContent.SelectedText + "\r\n" + "<ResourceImport=" + ri.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch { }


                txActionMsTeamsMesPostContent.SelectedText = "<file=" + r + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the chosen content type text, trimmed, in _WebPageHeaderContentType. A value
        /// typed into the combo box is stored the same way as a picked one.
        /// </summary>
        private void cbActionWebPageHeaderContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayTaskActionItem || _taskActionItemView == null) { return; }

                _taskActionItem.parameters.ValueSet("_WebPageHeaderContentType", cbActionWebPageHeaderContentType.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds every REST text box from the service URL, the task group and code, the execute
        /// password, the client token and the task parameter lines. Callers rerun it after any of
        /// these change.
        /// </summary>
        private void DisplaySecurityWebhookUrl()
        {
            try
            {
                this.lbRestApiGetUrlParams.Text = this.lbRestApiGetUrl.Text + " + " + LanguageTextGet("TaskParameters");

                // These boxes are cleared first, so if the outer catch swallows an error they stay
                // empty. The webhook URL and auth header boxes are not cleared and keep their old
                // text in that case.
                this.txRestApiPostUrl.Text = "";
                this.txRestApiGetUrl.Text = "";
                this.txRestApiPostUrlParams.Text = "";
                this.txRestApiGetUrlParams.Text = "";
                this.txRestApiGetUrlParamsButton.Text = "";


                // The base URL is looked up once and cached in _restServiceURL. Later calls reuse
                // it until the field is emptied again.
                if (_restServiceURL.Length == 0)
                {
                    int pos = _gateway.getTarget(_serviceCode);
                    // getTarget results of -1 and -99 both mean no target. UrlBase then still runs
                    // on the empty string.
                    if (pos != -1 && pos != -99)
                    {
                        _restServiceURL = _gateway.coreRemote.items[pos].externalRestUrl;
                    }

                    _restServiceURL = galrarix.Query.Library.Publish.UrlBase(_restServiceURL);
                }


                // build URLs
                string code = this.GetCode();
                // A task in group G with code T is addressed as "G.T". Without a group, only the
                // code is used.
                if (this.GetGroup().Length > 0) { code = this.GetGroup() + "." + code; }


                // usid is left blank and the response is JSON by default; the button link below
                // switches to text.
                string uri = "task=" + global::galrarix.Library.Data.UrlEncode(code) + "&usid=&response=json";

                string P = _restServiceURL + "SchedulerTaskPost";

                string G = _restServiceURL + "SchedulerTask?";

                string H = _restServiceURL + "SchedulerWebhookPost?";

                string pw = "";

                // The password part is added only when query execution is allowed and the trimmed
                // password is not empty. It is the task code passed through EncryptTripleDES with
                // the typed password, then URL encoded.
                if (this.ckAllowQueryExecute.Checked && this.txAllowQueryExecutePassword.Text.Trim().Length > 0)
                {
                    pw = "&pwd=" + global::galrarix.Library.Data.UrlEncode(global::galrarix.Library.Data.EncryptTripleDES(code, this.txAllowQueryExecutePassword.Text.Trim()));
                    uri += pw;
                }

                string to = "";
                // The token is never appended to any URL. Whether to is empty only decides which
                // text the auth header example shows.
                if (_secretClientUseToken.Length > 0)
                {
                    to = "&userToken=" + global::galrarix.Library.Data.UrlEncode(_secretClientUseToken);
                }

                string ps = "";

                try
                {
                    if (global::galrarix.Library.Strings.GroomWhiteSpace(this.txParameters.Text.Trim()).Length > 0)
                    {
                        // Line endings are normalised to \n before splitting, so CRLF and LF input
                        // give the same lines.
                        string[] lines = global::galrarix.Library.Strings.GroomCrLfForTextBox(this.txParameters.Text).Replace("\r\n", "\n").Split('\n');
                        for (int l = 0; l < lines.Length; l++)
                        {
                            string v = lines[l];
                            // Blank lines and _Expression( lines are skipped, but they still use
                            // up a number, because the number comes from the line's position.
                            if (v.Trim().Length == 0 || v.Trim().StartsWith("_Expression(")) { continue; }

                            int pos = v.IndexOf("=");
                            // Lines with no '=' or with '=' as the first character are skipped,
                            // because an empty key is not allowed.
                            if (pos > 0)
                            {
                                string key = global::galrarix.Library.Strings.MidZ(v, 0, pos);
                                string val = global::galrarix.Library.Strings.MidZ(v, pos + 1, v.Length);

                                // The key and value are split at the first '=', so a value may
                                // itself contain '='. For the lines "a=1", "" and "b=2" this gives
                                // "&p1=a:1&p3=b:2".
                                ps += "&p" + (l + 1).ToString() + "=" + global::galrarix.Library.Data.UrlEncode(key) + ":" + global::galrarix.Library.Data.UrlEncode(val);
                            }
                        }
                    }
                }
                catch { }




                this.txRestApiPostUrl.Text = P;
                // The POST parameters start with "&" so they can be appended to a body or URL that
                // already has fields. The POST URL itself carries no query string.
                this.txRestApiPostUrlParams.Text = "&" + uri + ps;

                // The webhook URL carries the task, usid, response and password fields but no task
                // parameters.
                this.txRestApiWebhookPostUrl.Text = H + uri;
                this.txRestApiAuthHeader.Text = "{ \"Authorization\": \"Basic\" }";

                // With no client token the header shows a User:Password Base64 placeholder.
                // Otherwise the raw token replaces the word Basic.
                if (to.Length == 0)
                { this.txRestApiAuthHeader.Text = this.txRestApiAuthHeader.Text.Replace("Basic", "Basic [User:Password as Base64]"); }
                else
                { this.txRestApiAuthHeader.Text = this.txRestApiAuthHeader.Text.Replace("Basic", this._secretClientUseToken); }


                this.txRestApiGetUrl.Text = G + uri;
                this.txRestApiGetUrlParams.Text = G + uri + ps;
                // The button link asks for a text response instead of JSON and adds
                // messageOK=Sent.
                string urlRaw = this.txRestApiGetUrlParams.Text.Replace("&response=json", "&response=text");

                // Builds an HTML table with a single cell that holds an "Execute Task" link to
                // urlRaw, with inline styles, for pasting into mail or message bodies.
                string bt = "<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" style=\"border-collapse:collapse;border:none;font-size:0;\">" + "\r\n";
                bt += "<tr>" + "\r\n";
                bt += "<td style=\"background-color: #007bff;padding:5px;text-align:center;vertical-align:middle;height:24px;mso-line-height-rule: exactly;\">" + "\r\n";
                bt += "<a href=\"" + urlRaw + "&messageOK=Sent\" style=\"color:#ffffff;text-decoration:none;font-family:Arial,sans-serif;font-size:14px;line-height:14px;display:block;cursor:pointer;\" >Execute Task</a>" + "\r\n";
                bt += "</td>" + "\r\n";
                bt += "</tr>" + "\r\n";
                bt += "</table>" + "\r\n";

                this.txRestApiGetUrlParamsButton.Text = bt;
            }
            catch
            {

            }
        }

        /// <summary>
        /// This handler has an empty body, so editing the POST URL box has no side effects.
        /// </summary>
        private void txRestApiPostUrl_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies only the bare POST URL, without the parameter string, and confirms with a message
        /// box titled with the POST label text.
        /// </summary>
        private void btRestApiPostUrlCopy_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(this.txRestApiPostUrl.Text);
                MessageBox.Show(LanguageTextGet("SchedulerExecuteTask") + " POST", lbRestApiPostUrl.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This handler has an empty body; the run-as account value is read from this box's Tag in
        /// btRestApiClientSecret_Click.
        /// </summary>
        private void txRunAsAccount_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lets the user pick or create a feed key (client secret) for the current user or the
        /// run-as account. After the key dialog closes with OK, the key's token becomes
        /// _secretClientUseToken, and the URLs are always rebuilt afterwards.
        /// </summary>
        private void btRestApiClientSecret_Click(object sender, EventArgs e)
        {
            try
            {
                Types.Security.FeedKeyList items = null;
                Guid userNewId = _gateway.server.user.GetCurrentUserID(_userSessionID);
                string userCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                string settingsKeyId = new Types.Security.FeedKeyList().SettingsKeyIdGet(userNewId);

                // A non-admin user must log on once as admin. _secretClientProvedAdmin then skips
                // this check for the rest of the form's life.
                if (_secretClientProvedAdmin == false && _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID) == false)
                {
                    if (MessageBox.Show(LanguageTextGet("UserAdminRequired") + "\r\n" + "\r\n" + LanguageTextGet("UserLogonWithAdminAccountConfirm"), LanguageTextGet("SecurityPermissions"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }

                    UserLogon l = new UserLogon(_gateway);
                    Guid newSession;
                    // The admin logon only proves the credentials. Its session is closed at once,
                    // and later calls still use _userSessionID.
                    if (l.Display("", "admin", false, true, out newSession))
                    {
                        _secretClientProvedAdmin = true;
                        _gateway.server.user.SessionClose(newSession);
                    }
                    else { return; }
                }

                // With the run-as option checked and a run-as account entered, the key owner
                // switches to the account whose user name is held in txRunAsAccount.Tag.
                if (this.opRefreshAccountRunAccount.Checked == true)
                {
                    if (this.txRunAsAccount.Text.Length > 0)
                    {
                        try
                        {
                            // A null Tag throws here. The empty catch then keeps the current
                            // user's ID, code and settings key ID.
                            string runAsUsername = this.txRunAsAccount.Tag.ToString();
                            Guid runAsSession;
                            if (_gateway.server.user.SessionCreate(runAsUsername, null, 5.0d, out runAsSession))
                            {
                                userNewId = _gateway.server.user.GetCurrentUserID(runAsSession);
                                userCode = _gateway.server.user.GetCurrentUserCode(runAsSession);
                                settingsKeyId = new Types.Security.FeedKeyList().SettingsKeyIdGet(userNewId);

                                // The temporary run-as session is closed as soon as the user ID
                                // and code have been read.
                                _gateway.server.user.SessionClose(runAsSession);
                            }
                        }
                        catch { }
                    }
                }



                //User settings
                string settingsItemsStr = Strings.FormatObject(_gateway.server.settings.Find(_userSessionID, _serviceCode, "", settingsKeyId, ""));
                // A null or empty settings string, or one that fails to decrypt, leaves items
                // null, so the user is treated as having no keys.
                if (settingsItemsStr != null && settingsItemsStr.Length > 0)
                {
                    try { items = new Types.Security.FeedKeyList().BufferDecrypt(settingsItemsStr); }
                    catch { items = null; }
                }
                else { items = null; }


                // A fresh key is built for the chosen user ID up front. It is used directly when
                // no keys exist, and it becomes the "create new" entry otherwise.
                Types.Security.FeedKey itemSend = new Types.Security.FeedKey(userNewId);

                // With no stored keys the picker is skipped: the new key is added to a new list
                // and goes straight to the key dialog.
                if (items == null || items.items.Count == 0)
                {
                    items = new Types.Security.FeedKeyList();
                    items.Add(itemSend);
                }
                else
                {
                    List<galrarix.Windows.Lookup.Item> l = new List<Lookup.Item>();

                    // The "create new" entry is listed first and tagged with the new key, so
                    // choosing it sends the unsaved key to the dialog.
                    Windows.Lookup.Item lNew = new galrarix.Windows.Lookup.Item(itemSend.id.ToString(), LanguageTextGet("CreateNewItem"), "", itemSend);
                    lNew.iconKey = "New";
                    l.Add(lNew);

                    foreach (Types.Security.FeedKey i in items.items)
                    {
                        string iDescription = i.description;
                        // A key with no description is listed by its GUID.
                        if (iDescription.Length == 0) { iDescription = i.id.ToString(); }


                        Windows.Lookup.Item li = new galrarix.Windows.Lookup.Item(i.id.ToString(), iDescription, "", i);
                        li.iconKey = "Key";

                        if (i.enabled == true)
                        {
                            // Expiry at or before the current UTC time counts as expired.
                            // Otherwise the remaining days are rounded by the "0" format, so 2.6
                            // days shows as 3.
                            if (i.expiresOnUtc.CompareTo(DateTime.UtcNow) <= 0)
                            {
                                iDescription += " - " + LanguageTextGet("IntervalExpired");
                                li.iconKey = "Error";
                            }
                            else
                            {
                                iDescription += " - " + this.LanguageTextGet("LicenseDaysRemaining", (i.expiresOnUtc - DateTime.UtcNow).TotalDays.ToString("0"));
                            }
                        }
                        else
                        {
                            // Disabled keys are marked without any expiry check.
                            iDescription += " - " + LanguageTextGet("Disabled");
                            li.iconKey = "RadioOptionOff";
                        }

                        // The creation time is stored in UTC and shown in local time.
                        iDescription += " - " + LanguageTextGet("CreatedDate") + ": " + i.createdOnUtc.ToLocalTime().ToString();

                        li.description = iDescription;

                        l.Add(li);
                    }


                    galrarix.Windows.Lookup.List d = new galrarix.Windows.Lookup.List(LanguageTextGet("ClientSecret") + " / " + LanguageTextGet("AuthenticationFeedKey") + ": " + userCode, l, null, galrarix.Windows.Lookup.List.Mode.None, _localization);
                    d._hideCopy = true;

                    // Cancelling the picker, or closing it with nothing selected, returns before
                    // the URLs are rebuilt.
                    if (d.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }
                    if (d._currentItem == null) { return; }

                    // The tag of the chosen entry is the FeedKey itself, so itemSend becomes
                    // either an existing key or the new one.
                    itemSend = d._currentItem.tag as Types.Security.FeedKey;
                }

                // The key dialog receives the whole list plus the chosen key.
                galrarix.Windows.Security.FeedKey k = new Security.FeedKey(_gateway, _serviceCode, _localization, _userSessionID, userNewId, userCode, items, itemSend);
                if (k.ShowDialog() == DialogResult.OK)
                {
                    // The token is taken only on OK. The URL rebuild below runs either way.
                    _secretClientUseToken = itemSend.TokenGet();
                }

                DisplaySecurityWebhookUrl();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This handler has an empty body; the password is read when DisplaySecurityWebhookUrl
        /// builds the URLs.
        /// </summary>
        private void txAllowQueryExecutePassword_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies the bare GET URL while the message caption shows the full URL with parameters.
        /// This handler has no try block, so a clipboard error is not caught here.
        /// </summary>
        private void btRestApiGetUrlCopy_Click(object sender, EventArgs e)
        {
            galrarix.Library.Misc.ClipBoard(this.txRestApiGetUrl.Text);
            MessageBox.Show(LanguageTextGet("SchedulerExecuteTask") + " GET", txRestApiGetUrlParams.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Builds a detail query for the writeback table, adds a super field filter when the
        /// product defines one, fetches the writeback display list and opens the writeback options
        /// dialog on the current action.
        /// </summary>
        private void btActionWritebackOptions_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayTaskActionItem || _taskActionItemView == null) { return; }

                string pcode = txActionWritebackProductCode.Text.Trim();
                // The super field value is not trimmed, unlike the product and table codes, so
                // spaces count in the filter value.
                string suffieldvalue = txActionWritebackSuperField.Text;


                string tableCode = txActionWritebackTableCode.Text.Trim();
                // Both the product code and the table code are required. If either is empty the
                // button does nothing.
                if (pcode.Length == 0 || tableCode.Length == 0) { return; }

                //create query command to get the content of the selected table
                galrarix.Query.Command.Item q = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, _serviceCode, pcode, tableCode);

                //apply supercode if neccesary
                try
                {
                    galrarix.Types.Product.Item pi;
                    // An unknown product, or an error during lookup, leaves the query with no
                    // super field filter.
                    if (_gateway.schema.product.GetItem(_userSessionID, _serviceCode, pcode, out pi))
                    {
                        if (pi.superField.active)
                        {
                            // The filter is super field equals the typed value. An empty box
                            // filters on an empty value.
                            galrarix.Query.Command.FilterItem s = new galrarix.Query.Command.FilterItem(pi.superField.field.code, galrarix.Query.Command.FilterOperator.Equal, suffieldvalue);
                            q.filter.Add(s);
                        }
                    }
                }
                catch { }

                //get writeback display list for the selected table
                galrarix.Types.Writeback.DisplayList items = null;
                // A false result shows an error naming the table code and returns without opening
                // the options dialog.
                if (_gateway.writeback.GetDisplayList(_userSessionID, q, out items) == false)
                {
                    MessageBox.Show("Writeback Invalid Details:" + tableCode, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The options dialog is given _taskActionItem itself; this handler writes nothing
                // else back.
                WritebackOptions w = new WritebackOptions(_taskActionItem, items, _localization);

                if (w.ShowDialog() == DialogResult.OK)
                {
                    // Only OK turns the button green. Cancelling leaves its colour unchanged.
                    this.btActionWritebackOptions.BackColor = System.Drawing.Color.PaleGreen;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Each of the 31 day checkboxes and the last-day checkbox runs the same refresh of the
        /// related trigger attributes, so none of them stores state itself.
        /// </summary>
        private void ckTriggerServiceTimerDay1_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay2_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay3_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay4_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay5_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay6_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay7_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay8_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay9_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay10_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay11_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay12_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay13_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay14_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay15_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay16_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay17_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay18_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay19_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay20_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay21_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay22_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay23_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay24_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay25_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay26_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay27_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay28_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay29_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay30_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerDay31_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        /// <summary>
        /// The last-day-of-month option runs the same refresh as the numbered days.
        /// </summary>
        private void ckTriggerServiceTimerDayLast_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        /// <summary>
        /// The twelve month checkboxes share that refresh, so a change to any month or day is
        /// handled in one place.
        /// </summary>
        private void ckTriggerServiceTimerMonth1_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth2_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth3_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth4_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth5_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth6_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth7_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth8_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth9_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth10_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        private void ckTriggerServiceTimerMonth11_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }

        /// <summary>
        /// The December box runs the same call as the other months.
        /// </summary>
        private void ckTriggerServiceTimerMonth12_CheckedChanged(object sender, EventArgs e)
        {
            DisplayTriggerServiceTimerRelatedAttributes();
        }




    }//class
}//namespace
