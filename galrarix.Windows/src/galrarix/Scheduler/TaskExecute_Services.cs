using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using galrarix.Library;
using Newtonsoft.Json.Linq;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        #region Outside services
        /// <summary>
        /// Sends the mail of an Email action in the Microsoft.Graph.API mode through Microsoft Graph: the app's tenant,
        /// client ID (or an "AuthRef:" name holding them) and secret sign in, and the mail goes out as the sender's
        /// mailbox. The send is awaited, so Graph's or the sign-in's error is the action's error.
        /// </summary>
        public bool ExecuteEmailGraph(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string tenantId = state.actionItem.parameters.FindValue("_EmailTenantId", "");
            string clientId = state.actionItem.parameters.FindValue("_EmailUserName", "");
            string secret = state.actionItem.parameters.FindValue("_EmailUserPwd", "");
            string to = state.actionItem.targetCode;
            string subject = state.actionItem.arguments;
            string from = state.actionItem.parameters.FindValue("_EmailFrom", "");
            string cc = state.actionItem.parameters.FindValue("_EmailCC", "");
            string message = state.actionItem.parameters.FindValue("_EmailMessage", "");
            string attachments = state.actionItem.parameters.FindValue("_EmailAttachements", "");
            bool isHtml = Data.IsYes(state.actionItem.parameters.FindValue("_EmailIsHTML", "N"));
            if (!state.ResolveParmComb(ref tenantId, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref clientId, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref to, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref subject, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref from, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref cc, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref message, isHtml, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref attachments, out errorMessage)) return false;
            if (clientId.StartsWith("AuthRef:"))
            {
                AuthenticationTypes auth;
                if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, clientId, out auth, out errorMessage))
                {
                    return false;
                }
                tenantId = auth.tenantID;
                clientId = auth.clientID;
                secret = auth.secret;
            }
            string[] files = attachments.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Trim().Length > 0 && !ResolveFilePath(state, "", ref files[i], out errorMessage)) return false;
            }
            try
            {
                // On a pool thread: SendTask's awaits would otherwise wait for a window's message loop.
                Task.Run(() => galrarix.Library.Email.MicrosoftGraphAPI.SendTask(tenantId, clientId, secret, from.Trim(), to.Replace(",", ";"), cc.Replace(",", ";"), "",
                    subject, message, isHtml, state.actionItem.parameters.FindValue("_EmailPriority", ""), files)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                errorMessage = "Email (Microsoft Graph, tenant " + tenantId + "): " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the text of the file (targetCode) or of the URL's content (media, fetched with the header authentication
        /// of _OcrUrlAuth) through the OCR web service whose address is the global value System.Settings.Ocr.Url: a form
        /// post of the API key, language code, file type and the file as a base64 data URL (base64Image), answered in JSON
        /// with ParsedResults[].ParsedText, IsErroredOnProcessing and ErrorMessage. Text Match 1 and 2 pick the documents,
        /// as File to Text's do: one whose text lacks a given match (case ignored) is passed over, with nothing saved.
        /// The text (TEXT) or the whole answer (JSON) goes to the file in program and the task parameter in arguments.
        /// </summary>
        public bool ExecuteOCR(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string serviceUrl = _gateway.server.settings.GlobalValueFind(state.userSessionID, _serviceCode, "System.Settings.Ocr.Url", "").ToString().Trim();
            if (serviceUrl.Length == 0)
            {
                errorMessage = "OCR: the service address (global value System.Settings.Ocr.Url) is not set";
                return false;
            }
            bool isUrl = state.actionItem.other.Contains("[URL]");
            string source = isUrl ? state.actionItem.media.Trim() : state.actionItem.targetCode.Trim();
            string apiKey = state.actionItem.parameters.FindValue("_OcrApiKey", "");
            string saveAs = state.actionItem.program.Trim();
            string paramName = state.actionItem.arguments.Trim();
            if (!state.ResolveParmComb(ref source, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref apiKey, out errorMessage)) return false;
            if (!isUrl && !ResolveFilePath(state, "", ref source, out errorMessage)) return false;
            if (saveAs.Length > 0 && !ResolveFilePath(state, "", ref saveAs, out errorMessage)) return false;
            // "Image - PNG" gives PNG; "English=eng" gives eng; Auto sends neither and leaves them to the service.
            string fileType = state.actionItem.parameters.FindValue("_OcrContentType", "Auto").Trim();
            fileType = fileType.Substring(fileType.LastIndexOf(' ') + 1).ToUpper();
            string language = state.actionItem.parameters.FindValue("_OcrLanguage", "Auto");
            language = language.Substring(language.IndexOf('=') + 1).Trim();
            try
            {
                using (WebClient client = new WebClient())
                {
                    byte[] content;
                    if (isUrl)
                    {
                        string authToken = state.actionItem.parameters.FindValue("_OcrUrlAuth", "").Trim();
                        if (authToken.Length > 0)
                        {
                            AuthenticationTypes auth;
                            if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, authToken, out auth, out errorMessage)) return false;
                            if (auth.AuthTypeGet() == AuthenticationTypes.AuthType.Windows) client.UseDefaultCredentials = true;
                            else if (auth.AuthTypeGet() == AuthenticationTypes.AuthType.AzureGraph || auth.AuthTypeGet() == AuthenticationTypes.AuthType.Microsoft)
                                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Security.AzureAdAccessTokenGet(auth);
                            else if (auth.AuthTypeGet() != AuthenticationTypes.AuthType.None)
                                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(auth.userName + ":" + auth.userPwd));
                        }
                        content = client.DownloadData(source);
                        client.Headers.Remove(HttpRequestHeader.Authorization);
                        client.UseDefaultCredentials = false;
                    }
                    else
                    {
                        content = File.ReadAllBytes(source);
                    }
                    NameValueCollection form = new NameValueCollection();
                    form["apikey"] = apiKey;
                    if (!language.Equals("Auto", StringComparison.OrdinalIgnoreCase)) form["language"] = language;
                    if (!fileType.Equals("AUTO")) form["filetype"] = fileType;
                    form["base64Image"] = "data:" + HeyRed.Mime.MimeTypesMap.GetMimeType(fileType.Equals("AUTO") ? source : "file." + fileType.ToLower()) + ";base64," + Convert.ToBase64String(content);
                    string answer = Encoding.UTF8.GetString(client.UploadValues(serviceUrl, form));
                    JObject json = JObject.Parse(answer);
                    if (json.Value<bool>("IsErroredOnProcessing"))
                    {
                        errorMessage = "OCR " + source + ": " + json["ErrorMessage"];
                        return false;
                    }
                    string text = "";
                    foreach (JToken result in json["ParsedResults"]) text += result.Value<string>("ParsedText");
                    foreach (string match in new string[] { state.actionItem.parameters.FindValue("_OcrTextMatch1", ""), state.actionItem.parameters.FindValue("_OcrTextMatch2", "") })
                    {
                        if (match.Length > 0 && text.IndexOf(match, StringComparison.OrdinalIgnoreCase) < 0) return true;
                    }
                    string saveText = state.actionItem.parameters.FindValue("_OcrSaveAsType", "TEXT").Equals("JSON", StringComparison.OrdinalIgnoreCase) ? answer : text;
                    if (saveAs.Length > 0) File.WriteAllText(saveAs, saveText, Encoding.UTF8);
                    if (paramName.Length > 0) state.taskParams.ValueSet(paramName, saveText);
                }
            }
            catch (Exception ex)
            {
                errorMessage = "OCR " + source + ": " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the DCOM identity of Excel and/or Word (program) through dcompermex beside the programs, as the task
        /// polling restores Excel's at service stop: [Service] to the Office as a Service account of the server settings,
        /// [Restore] to the interactive or the launching user (other). Empty fields are the editor's defaults.
        /// </summary>
        public bool ExecuteOfficeAsServer(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string runAs = state.actionItem.other.Contains("[UserLaunching]") ? "\"Launching User\"" : "\"Interactive User\"";
            if (!state.actionItem.targetCode.Contains("[Restore]"))
            {
                string userName, userPwd;
                if (!_gateway.server.settings.OfficeAsServiceGet(state.userSessionID, _serviceCode, "", out userName, out userPwd))
                {
                    errorMessage = "Office as a Service: the service account is not set";
                    return false;
                }
                runAs = "\"" + userName + "\" \"" + userPwd + "\"";
                // The system profile's Desktop folders, which Office needs when it runs under a service account.
                Misc.MicrosoftOfficeCreate();
            }
            string program = state.actionItem.program.Length == 0 ? "[Excel][Word]" : state.actionItem.program;
            try
            {
                string workingDir = Path.GetDirectoryName(Misc.ApplicationsGetLocation());
                foreach (string app in new string[] { "Excel", "Word" })
                {
                    if (!program.Contains("[" + app + "]")) continue;
                    string appId = app.Equals("Excel") ? "{00020812-0000-0000-C000-000000000046}" : "{00020906-0000-0000-C000-000000000046}";
                    int exitCode = Misc.Shell("dcompermex", workingDir, "-runas " + appId + " " + runAs, true, 30, false, false);
                    if (exitCode != 0)
                    {
                        errorMessage = "Office as a Service: dcompermex for " + app + " ended with " + exitCode;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Office as a Service: dcompermex " + ex.Message;
                return false;
            }
            return true;
        }
        #endregion
    }
}
