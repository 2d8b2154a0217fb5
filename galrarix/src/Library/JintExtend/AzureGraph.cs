/*
 * Gives scripts Azure AD access tokens, user checks and token-authenticated HTTP calls by packing
 * arguments into a SecurityAzureGraphClient and handing it to a static Security method. The
 * overloads differ only in which constructor slots they fill. Client id and tenant id lead,
 * followed by secret, authority URI, redirect URI, scope, group ids, an eighth slot that every
 * call here leaves empty, user name and password. Any slot an overload does not take is passed as
 * an empty string. A token string returned here is what ContentGet and ContentPost take.
 */
using System;
using System.Windows.Forms;
using galrarix.Library.JintExtend;

namespace galrarix.Library.JintExtend 
{
    public class AzureGraph
    {
        private Sys_Context context;

        public AzureGraph(Sys_Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Takes every setting from static fields on galrarix.App rather than from arguments:
        /// client id, tenant id, secret, scope, user name and password at once. The authority,
        /// redirect and group slots stay empty.
        /// </summary>
        public string AccessTokenSiteSetupGet()
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(galrarix.App.msApiGraphClientId, galrarix.App.msApiGraphTenantId, galrarix.App.msApiGraphClientSecret, "", "", galrarix.App.msApiGraphScope, "", "", galrarix.App.msApiGraphUserName, galrarix.App.msApiGraphUserPwd));
        }

        /// <summary>
        /// User-and-password token: the secret slot stays empty and the credentials go in the last
        /// two slots. The longer overloads below add scope, then authority URI, then redirect URI.
        /// </summary>
        public string AccessTokenWithUserGet(string userName, string userPwd, string clientId, string tenantId)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, "", "", "", "", "", "", userName, userPwd));
        }

        public string AccessTokenWithUserGet(string userName, string userPwd, string clientId, string tenantId, string scope)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, "", "", "", scope, "", "", userName, userPwd));
        }

        public string AccessTokenWithUserGet(string userName, string userPwd, string clientId, string tenantId, string scope, string authorityUri)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, "", authorityUri, "", scope, "", "", userName, userPwd));
        }

        public string AccessTokenWithUserGet(string userName, string userPwd, string clientId, string tenantId, string scope, string authorityUri, string redirectUri)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, "", authorityUri, redirectUri, scope, "", "", userName, userPwd));
        }

        /// <summary>
        /// Client-secret token: the secret takes the third slot and the user name and password
        /// slots at the end stay empty. The longer overloads add scope, authority URI and redirect
        /// URI in that order.
        /// </summary>
        public string AccessTokenWithClientSecretGet(string secret, string clientId, string tenantId)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, secret, "", "", "", "", "", "", ""));
        }

        public string AccessTokenWithClientSecretGet(string secret, string clientId, string tenantId, string scope)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, secret, "", "", scope, "", "", "", ""));
        }

        public string AccessTokenWithClientSecretGet(string secret, string clientId, string tenantId, string scope, string authorityUri)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, secret, authorityUri, "", scope, "", "", "", ""));
        }

        public string AccessTokenWithClientSecretGet(string secret, string clientId, string tenantId, string scope, string authorityUri, string redirectUri)
        {
            return Security.AzureAdAccessTokenGet(new SecurityAzureGraphClient(clientId, tenantId, secret, authorityUri, redirectUri, scope, "", "", "", ""));
        }

        public bool UserIsValidate(string userName, string userPwd, string clientId, string tenantId)
        {
            // A null or whitespace-only name, such as "  ", which trims to length 0, returns false
            // without building a client or calling Security.
            if (userName == null || userName.Trim().Length == 0) return false;
            string accessToken = "";
            // The user name and password go into the client and are also passed as separate
            // arguments. The token that comes back through the out parameter is dropped, so only
            // the bool reaches the script.
            return Security.AzureAdUserValidate(new SecurityAzureGraphClient(clientId, tenantId, "", "", "", "", "", "", userName, userPwd), userName, userPwd, out accessToken);
        }

        public bool UserIsValidate(string userName, string userPwd, string clientId, string tenantId, string groupIds)
        {
            if (userName == null || userName.Trim().Length == 0) return false;
            string accessToken = "";
            // Same check, with the group ids string placed in the seventh client slot.
            return Security.AzureAdUserValidate(new SecurityAzureGraphClient(clientId, tenantId, "", "", "", "", groupIds, "", userName, userPwd), userName, userPwd, out accessToken);
        }

        public bool UserIsValidate(string userName, string userPwd, string clientId, string tenantId, string groupIds, string authorityUri)
        {
            if (userName == null || userName.Trim().Length == 0) return false;
            string accessToken = "";
            return Security.AzureAdUserValidate(new SecurityAzureGraphClient(clientId, tenantId, "", authorityUri, "", "", groupIds, "", userName, userPwd), userName, userPwd, out accessToken);
        }

        public string ContentGet(string url, string accessToken)
        {
            return Security.AzureAdHttpContentWithTokenGet(url, accessToken);
        }

        public string ContentPost(string url, string accessToken, string content)
        {
            // Security takes content before content type and the token last, a different order
            // from this method's parameters. This overload sends an empty content type.
            return Security.AzureAdHttpContentWithTokenPost(url, content, "", accessToken);
        }

        public string ContentPost(string url, string accessToken, string content, string contentType)
        {
            return Security.AzureAdHttpContentWithTokenPost(url, content, contentType, accessToken);
        }
    }
}
