/*
 * Extends the standard connection string builder with string accessors for the password and user
 * ID. Both return an empty string when no key is present, instead of throwing.
 */
using System;
using System.Data.Common;

namespace galrarix.Cube.DataProvider
{
    public class ConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
    {
        public String Password
        {
            get
            {
                if (!ContainsKey("Password"))
                    return string.Empty;
                return ((String)base["Password"]);
            }
            set { base["Password"] = value; }
        }

        public String userid
        {
            get
            {
                // The spellings are tried in order and the first key present wins; "UserID"
                // without a space is a different key from "User ID". The setter always writes
                // "User ID".
                foreach (String s in new string[] { "User ID", "UserID", "userid", "Userid", "USERID" })
                {
                    if (ContainsKey(s))
                        return ((String)base[s]);
                }
                return string.Empty;
            }
            set { base["User ID"] = value; }
        }

        public ConnectionStringBuilder(string connectionstring)
        {
            // Assigning ConnectionString parses the text, so a malformed string throws
            // ArgumentException here.
            this.ConnectionString = connectionstring;
        }

        public ConnectionStringBuilder()
        {
        }
    }
}
