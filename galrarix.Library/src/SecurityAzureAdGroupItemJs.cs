/*
 * Data shape with one group's fields, matched to JSON keys by field name.
 */
using System;

namespace galrarix.Library
{
    public class SecurityAzureAdGroupItemJs
    {
        public string id = "";
        public string displayName = "";
        public string description = "";
        public string mail = "";
        public bool mailEnabled = false;
        public bool securityEnabled = false;
        /// <summary>
        /// The DateTime fields default to DateTime.MinValue when absent.
        /// </summary>
        public DateTime createdDateTime;
        public DateTime renewedDateTime;
        public DateTime deletedDateTime;

        public SecurityAzureAdGroupItemJs()
        { 
        }

    }
}
