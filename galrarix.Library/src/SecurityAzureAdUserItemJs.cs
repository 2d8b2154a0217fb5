/*
 * Holds a directory user's profile as public string fields that default to empty, plus two
 * application-set fields, and rebuilds a readable account name from guest-style principal names.
 */
using System;
using System.Linq;

namespace galrarix.Library
{
    /// <summary>
    /// A user record from a Graph JSON response. The sl fields are filled by the application, not
    /// by Graph.
    /// </summary>
    public class SecurityAzureAdUserItemJs
    {

        public string id = "";
        public string userPrincipalName = "";
        public string displayName = "";
        public string mail = "";
        public string mobilePhone = "";
        public string officeLocation = "";
        public string jobTitle = "";
        public string givenName = "";
        public string surname = "";
        public string preferredLanguage = "";

        // sl
        public bool slIsAdmin = false;
        public string slGroupCode = "";

        public SecurityAzureAdUserItemJs()
        { 
        }
        /// <summary>
        /// Returns the principal name unchanged unless it contains the #EXT# marker.
        /// </summary>
        public string GroomAccount()
        {
            if (userPrincipalName.Contains("#EXT#"))
            {
                string guest = Library.Strings.MidZ(userPrincipalName, 0, userPrincipalName.IndexOf("#EXT#"));
                int at = guest.LastIndexOf('_');
                return at < 0 ? guest : guest.Substring(0, at) + "@" + guest.Substring(at + 1);
            }
            else
            {
                return userPrincipalName;
            }

        }
    }
}
