/*
 * Wraps MSAL public-client sign-in for a WinForms caller. Start builds the client application from
 * clientId and from an authority made of aadInstance and tenant, and it must succeed before SignIn
 * or SignOut, which both use _app. SignIn starts the interactive token request without waiting for
 * it. It reports back through the supplied text box: Tag gets the result, and Text shows an error
 * or the current time. SignOut removes every cached account so the next sign-in does not preselect
 * one.
 */
using System;
using System.Windows.Forms;
using System.Net.Http;
using Microsoft.Identity.Client;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using System.Drawing.Printing;
using galrarix.Library;

namespace galrarix.Library
{
    public class AzureAdUserDialogWindow
    {
        public TextBox _eventTextBox;
        public nint _winHandle;
        IPublicClientApplication _app = null;
        public AuthenticationResult _result;
        public string authority;

        private HttpClient _httpClient = new HttpClient();

        public string aadInstance = "https://login.microsoftonline.com/{0}/v2.0";
        public string tenant = "common";
        public string clientId = "";
        public string[] scopes = { "user.read" };

        public AzureAdUserDialogWindow(string clientId, TextBox eventTextBox, nint winHandle)
        {
            this.clientId = clientId;
            this._eventTextBox = eventTextBox;
            this._winHandle = winHandle;
        }

        public bool Start()
        {
            try
            {
                this.authority = string.Format(CultureInfo.InvariantCulture, this.aadInstance, this.tenant);
                this._app = PublicClientApplicationBuilder.Create(clientId).WithAuthority(authority, true).WithDefaultRedirectUri().Build();

                return true;
            }
            catch
            {
                // Any exception while building the application ends up here, and _app keeps its
                // previous value.
                return false;
            }
        }

        public void SignIn()
        {
            // The task is not awaited, so this returns before the dialog finishes, and results
            // arrive only through _eventTextBox.
            this.SignInTask().ConfigureAwait(false);
        }

        public async Task SignInTask()
        {
            string errMess = "";
            try
            {
                var enumerable = await _app.GetAccountsAsync();
                var accounts = enumerable.ToList();
                // The first cached account, or null when there is none, is passed as a hint so the
                // dialog can preselect it.
                _result = await _app.AcquireTokenInteractive(scopes)
                    .WithAccount(accounts.FirstOrDefault())
                    .ExecuteAsync();
            }
            catch(MsalException msalex)
            {
                // When the user cancels, no error is reported, so the text box shows the time
                // instead.
                if (!msalex.ErrorCode.Equals("authentication_canceled", StringComparison.OrdinalIgnoreCase))
                {
                    errMess = msalex.Message;
                }
            }
            catch(Exception ex)
            {
                errMess = ex.Message;
            }
            

            if(_eventTextBox != null)
            {
                // Tag receives _result even after a failure, so it may hold null or the result of
                // an earlier sign-in.
                _eventTextBox.Tag = _result;

                if(errMess.Length > 0)
                {
                    _eventTextBox.Text = "ERROR: " + errMess;
                }
                else
                {
                    _eventTextBox.Text = DateTime.Now.ToString();
                }
            }
        }

        public void SignOut()
        {
            try
            {
                this.SignOutTask().ConfigureAwait(false);
            }
            catch { }
        }

        public async Task SignOutTask()
        {
            //remove all users -- otherwise sign in will use latest login
            var enumerable = await this._app.GetAccountsAsync();
            var accounts = enumerable.ToList();
            // The account list is read again after each removal, until the cache reports none.
            while(accounts.Any())
            {
                await this._app.RemoveAsync(accounts.First());
                enumerable = await this._app.GetAccountsAsync();
                accounts = enumerable.ToList();
            }
        }
    }
}
