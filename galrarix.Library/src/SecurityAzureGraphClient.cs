/*
 * Holds sign-in and directory settings and derives three decisions from them: whether a client
 * secret is set, whether the sign-in window is shown, and which tenant value to use. The options
 * string is a free-form text searched for bracketed tags such as "[MicrosoftSignIn]" and
 * "[SingleTenant]". Clone copies an instance by serializing it to XML and reading it back.
 */
using System;
using Newtonsoft.Json;



namespace galrarix.Library
{
    public class SecurityAzureGraphClient
    {
        public string clientId = "";
        public string clientSecret = "";
        public string tenantId = "";
        public string scope = "";
        public string authorityUri = "";
        public string redirectUri = "";
        public string options = "";

        public string userName = "";
        public string userPwd = "";

        public string groupIds = "";

        public string restrictList = "";
        public bool excludeExternal = false;
        
        public SecurityAzureGraphClient()
        {
        }
        /// <summary>
        /// The parameter order puts tenantId before clientSecret, unlike the field order, so
        /// positional callers must follow this list. excludeExternal and restrictList keep their
        /// defaults, false and "".
        /// </summary>
        public SecurityAzureGraphClient(string clientId, string tenantId, string clientSecret, string authorityUri, string redirectUri, string scope, string groupIds, string options, string userName, string userPwd)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.tenantId = tenantId;
            this.scope = scope;
            this.authorityUri = authorityUri;
            this.redirectUri = redirectUri;
            this.options = options;
            this.userName = userName;
            this.userPwd = userPwd;
            this.groupIds = groupIds;
        }
        /// <summary>
        /// Same as the ten-argument constructor, but also sets excludeExternal and restrictList.
        /// </summary>
        public SecurityAzureGraphClient(string clientId, string tenantId, string clientSecret, string authorityUri, string redirectUri, string scope, string groupIds, string options, string userName, string userPwd, bool excludeExternal, string restrictList)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.tenantId = tenantId;
            this.scope = scope;
            this.authorityUri = authorityUri;
            this.redirectUri = redirectUri;
            this.options = options;
            this.userName = userName;
            this.userPwd = userPwd;
            this.groupIds = groupIds;
            this.excludeExternal = excludeExternal;
            this.restrictList = restrictList;
        }

        /// <summary>
        /// True only for a non-null secret with at least one non-whitespace character; "  " gives
        /// false.
        /// </summary>
        public bool IsClientSecretMode()
        {
            if ((this.clientSecret != null) && (this.clientSecret.Trim().Length > 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike IsClientSecretMode, this does not check for null, so a null clientId or options
        /// throws NullReferenceException.
        /// </summary>
        public bool ShowOathWindow()
        {
            // if clientId is not provided then don't show MS-OAuth2 Window (i.e. No Azure AD Auth at all)
            if (clientId.Length == 0) return false;

            if (this.options.Contains("[MicrosoftSignIn]")) return true;

            return false;
        }

        /// <summary>
        /// With "[SingleTenant]" set, returns tenantId, or "organizations" when tenantId is empty;
        /// without the tag it returns "common" whatever tenantId holds.
        /// </summary>
        public string AuthModeGet()
        {
            if (this.options.Contains("[SingleTenant]"))
            {
                if (this.tenantId.Length > 0) return this.tenantId;
                return "organizations";
            }

            return "common";
        }

        /// <summary>
        /// Writes this instance to an XML string with Serialize and reads it back as the same
        /// runtime type.
        /// </summary>
        public SecurityAzureGraphClient Clone()
        {
            return (SecurityAzureGraphClient)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType());
        }



    }
}
