/*
 * Holds a stored credential record and turns it into a compact text token and back. AuthTypeSet
 * normalizes free text into one of the AuthType names and stores it as a string, and AuthTypeGet
 * maps that string back to the enum, so most checks here (IsNamed, IsProtectSourceValid, TokenGet)
 * branch on AuthTypeGet. TokenGet serializes the record to XML, zips it to base64, encrypts it and
 * puts the type name in front. TokenParse strips prefixes and reverses those steps, returning an
 * empty record whenever the input is blank, a reference name or unreadable.
 * AuthenticationTypesList saves a whole set of records as one encrypted XML file.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Library
{
    public class AuthenticationTypesCache
    {
        public string hash = "";
        public string token = "";
        /// <summary>
        /// Defaults to the local time at construction, not UTC, unlike the string expiresOnUtc of
        /// AuthenticationTypes.
        /// </summary>
        public DateTime expiresOn = System.DateTime.Now;
    }

    public class AuthenticationTypes
    {
        public AuthenticationTypes() { }

        /// <summary>
        /// The type is kept by name through AuthTypeSet, not by number, so renaming a member
        /// changes how stored records and tokens read while renumbering does not; AuthTypeGet has
        /// no branch for Named and reports it as None.
        /// </summary>
        public enum AuthType
        {
            None = 0,
            Basic = 1,
            Windows = 2,
            AzureGraph = 3,
            AzureGraphGlobal = 4,
            Microsoft = 5,
            PublicKey = 6,
            UserAndPassword = 7,
            GoogleApis = 8,
            OAuth1 = 9,
            OAuth2 = 10,
            Named = 11
        }

        public bool     protect;
        /// <summary>
        /// Holds an AuthType name as text; set it through AuthTypeSet, because any text that
        /// AuthTypeGet does not match exactly reads back as None.
        /// </summary>
        public string   authType  = ""; 
        public string   clientID  = "";
        public string   tenantID  = "";
        public string   scope = "";
        public string   secret = "";
        public string   other = "";
        public string   userName = "";
        public string   userPwd = "";
        public string   authorityUri = "";
        public string   redirectUri = "";
        public string   protectUser = "";   // Allow Confidential keys misuse to be protected
        public string   protectPwd = "";   // Required to access private properties
        public string   protectSource = "";   // Allow key to only be accessed from this source, ie SmartPlug, but SAS, etc
        public string   protectAssignUsers = ""; // Reserved: key management functions for CMC
        public string   expiresOnUtc = "";   // High precision here, not to the Seconds
        public string   name = "";

        // Sanitize the key in the payload, trim and remove control characters and check special named keyword
        public string NameGroom(string code)
        {
            // The replacements run in this order for a reason: 'Named:' is removed before single
            // colons, otherwise it would survive as 'Named'. The double-space pass runs once, so
            // four spaces become two, not one. Example: 'Named:"My  Key"' becomes 'My Key'. A null
            // code throws.
            return code.Replace("\t", "").Replace("\n", "").Replace("\r", "").Replace("  ", " ").Replace("%", "").Replace("Named:", "").Replace("\"", "").Replace(":", "").Trim();
        }
        /// <summary>
        /// Same 40 as the length bound written into IsNamed; change both together.
        /// </summary>
        public int NameLengthLimit()
        {
            return 40;
        }
  
        /// <summary>
        /// True only when this instance's own type reads as None (which includes Named and
        /// unrecognised text) and the token, after dropping one leading 'AuthRef:', is 1 to 40
        /// characters with no colon and does not start with AzureGraph. 'MailKey' qualifies, while
        /// 'OAuth2:abc' or a 41-character name do not. The type test looks at this object, not at
        /// the token, so the same text can give different answers on different instances.
        /// </summary>
        public bool IsNamed(string filterAuthToken)
        {
            if (filterAuthToken == null || filterAuthToken.Length == 0)
                return false;
            // Prevent looptype errors
            if (filterAuthToken.StartsWith("AuthRef:"))
                filterAuthToken = Library.Strings.ReplaceFirst(filterAuthToken, "AuthRef:", "");

            // The prefix test also matches AzureGraphGlobal, so both Azure types are refused as
            // names.
            if (filterAuthToken.StartsWith(AuthenticationTypes.AuthType.AzureGraph.ToString(), System.StringComparison.OrdinalIgnoreCase)) // Was ':' Now started with type
                return false;
            // Prevent looptype errors
            if (filterAuthToken.Contains(":"))
                return false;

            // Rule: Must not be a known typw and limited in length
            if (AuthTypeGet() == AuthenticationTypes.AuthType.None && !filterAuthToken.Contains(":") && filterAuthToken.Length > 0 && filterAuthToken.Length <= 40)
                return true;
            return false;
        }

        /// <summary>
        /// Converts to UTC first, so a local time is shifted by the machine's offset; the fraction
        /// is always written as the literal .000, so milliseconds are dropped.
        /// </summary>
        public void ExpiresOnUtcSet(System.DateTime dtExpiriesOn)
        {
            expiresOnUtc =dtExpiriesOn.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.000Z");
        }

        /// <summary>
        /// An empty field yields a time one year ahead instead of failing, so callers get a date
        /// that has not passed; HasExpired tests for empty on its own before calling this.
        /// </summary>
        public System.DateTime ExpiresOnUtcGet()
        {
            if (expiresOnUtc.Length == 0)
            {
                return System.DateTime.UtcNow.AddYears(1);
            }
            // 2021-02-02 Yep it works under v2 engine
            return Library.Data.ValDateTime(expiresOnUtc).ToUniversalTime();
        }

        /// <summary>
        /// Expired means a non-empty expiresOnUtc whose parsed time is earlier than UtcNow; an
        /// empty value never expires.
        /// </summary>
        public bool HasExpired()
        {
            // no expiration
            if (expiresOnUtc.Length == 0)
            {
                return false;
            }
            // Expired
            if (ExpiresOnUtcGet().CompareTo(System.DateTime.UtcNow) < 0)
            {
                return true;
            }
            // Good for another day
            return false;
        }

        /// <summary>
        /// Passes when no source is set or the record's type reads as None. Otherwise sourceContext
        /// must begin with protectSource, ignoring case, so protectSource 'SmartPlug' accepts
        /// 'smartplug/device' but not 'device/SmartPlug'. A null sourceContext throws on that last
        /// test.
        /// </summary>
        public bool IsProtectSourceValid(string sourceContext)
        {
            if (protectSource.Length == 0)
                return true;

            // Hard keys are never limited
            if (AuthTypeGet() == AuthenticationTypes.AuthType.None)
                return true;

            if (sourceContext.StartsWith(protectSource, System.StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// protectAssignUsers is matched as free text: the user or group GUID only has to appear
        /// somewhere inside it, ignoring case, so any separator works. An empty list or an admin
        /// caller always passes.
        /// </summary>
        public bool IsAssignedUsersValid(System.Guid userId, System.Guid userGroupId, bool isAdmin)
        {
            if (protectAssignUsers.Length == 0 | isAdmin)
                return true;

            if (protectAssignUsers.ToLower().Contains(userId.ToString().ToLower()))
                return true;
            if (protectAssignUsers.ToLower().Contains(userGroupId.ToString().ToLower()))
                return true;

            return false;
        }

        /// <summary>
        /// Stores the enum name, so OAuth2 is stored as 'OAuth2', which AuthTypeGet reads back
        /// unchanged.
        /// </summary>
        public void AuthTypeSet(AuthType value)
        {
            authType = value.ToString();
        }

        public void AuthTypeSet(string value)
        {
            // Trimmed first so padded input still matches; a null value throws here.
            value = value.Trim();
            // Most types must match exactly, ignoring case, but UserAndPassword and PublicKey
            // match by prefix, so 'PublicKeyRsa' stores PublicKey. Empty text or 'None' stores
            // None, and text that matches nothing, such as 'Mail', stores Named.
            if (value.Length==0 || value.Equals(AuthenticationTypes.AuthType.None.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.None.ToString();
            else if (value.StartsWith(AuthenticationTypes.AuthType.UserAndPassword.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.UserAndPassword.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.Basic.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.Basic.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.Windows.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.Windows.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.AzureGraph.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.AzureGraph.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.AzureGraphGlobal.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.AzureGraphGlobal.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.Microsoft.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.Microsoft.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.GoogleApis.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.GoogleApis.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.OAuth1.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.OAuth1.ToString();
            else if (value.Equals(AuthenticationTypes.AuthType.OAuth2.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.OAuth2.ToString();
            else if (value.StartsWith(AuthenticationTypes.AuthType.PublicKey.ToString(), System.StringComparison.OrdinalIgnoreCase))
                authType = AuthenticationTypes.AuthType.PublicKey.ToString();
            else if (value.StartsWith(AuthenticationTypes.AuthType.Named.ToString() + ":", System.StringComparison.OrdinalIgnoreCase))
            {
                AuthenticationTypes.AuthType.Named.ToString();

            }
            else
                authType = AuthenticationTypes.AuthType.Named.ToString();

        }

        /// <summary>
        /// Exact, case-insensitive comparison against each name in turn; Named, an empty string and
        /// anything else fall through to None, which is what lets IsNamed and IsProtectSourceValid
        /// treat named records like hard keys.
        /// </summary>
        public AuthenticationTypes.AuthType AuthTypeGet()
        {
            if (authType.Equals(AuthenticationTypes.AuthType.None.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.None;
            else if (authType.Equals(AuthenticationTypes.AuthType.UserAndPassword.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.UserAndPassword;
            else if (authType.Equals(AuthenticationTypes.AuthType.Basic.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.Basic;
            else if (authType.Equals(AuthenticationTypes.AuthType.Windows.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.Windows;
            else if (authType.Equals(AuthenticationTypes.AuthType.AzureGraph.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.AzureGraph;
            else if (authType.Equals(AuthenticationTypes.AuthType.AzureGraphGlobal.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.AzureGraphGlobal;
            else if (authType.Equals(AuthenticationTypes.AuthType.Microsoft.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.Microsoft;
            else if (authType.Equals(AuthenticationTypes.AuthType.GoogleApis.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.GoogleApis;
            else if (authType.Equals(AuthenticationTypes.AuthType.OAuth1.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.OAuth1;
            else if (authType.Equals(AuthenticationTypes.AuthType.OAuth2.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.OAuth2;
            else if (authType.Equals(AuthenticationTypes.AuthType.PublicKey.ToString(), System.StringComparison.OrdinalIgnoreCase))
                return AuthenticationTypes.AuthType.PublicKey;

            return AuthenticationTypes.AuthType.None;

        }

        public void SerializeWriteFile(string filename)
        {
            Library.Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeWriteString()
        {
            return Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Both read methods return a new object; this instance only supplies the type and is left
        /// unchanged, so callers must use the return value.
        /// </summary>
        public AuthenticationTypes SerializeFileRead(string filename)
        {
            return (AuthenticationTypes)Library.Serialize.XmlFileRead(filename, this.GetType());
        }

        public AuthenticationTypes SerializeReadString(string buffer)
        {
            return (AuthenticationTypes)Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        /// <summary>
        /// None yields an empty string, and so do Named and unrecognised types, since AuthTypeGet
        /// reports them as None. AzureGraphGlobal yields just 'AzureGraphGlobal:' with no payload,
        /// which TokenParse rebuilds from the prefix alone. Every other type becomes its name, a
        /// colon and the encrypted, zipped XML.
        /// </summary>
        public string TokenGet()
        {
            if (AuthTypeGet()== AuthenticationTypes.AuthType.None)
                return "";
            // 2021-11-06 Check if should return not the token -but- the name
             if (AuthTypeGet()== AuthenticationTypes.AuthType.AzureGraphGlobal)
                return AuthenticationTypes.AuthType.AzureGraphGlobal.ToString() + ":";

           // Order matters: serialize, then zip to base64, then encrypt; TokenParse undoes these
           // in reverse order, so a change on one side needs the same change on the other.
           string buf = SerializeWriteString();
            // Compress the buffer to save space
            buf = galrarix.Library.Zip.NetZipToBase64(buf);
            // Apply some minor encryption
            buf = Library.Data.EncryptTripleDES(SecretK(), buf);
            // Add the prefix for ID purposes
            return AuthTypeGet().ToString() + ":" + buf;
        }

        /// <summary>
        /// One key shared by TokenGet and TokenParse; a token made under another key comes back
        /// from TokenParse as an empty record, because decrypt failures are caught there.
        /// </summary>
        private string SecretK()
        {
            return "AUTH_TOKEN_KEY_PLACEHOLDER";
        }

        /// <summary>
        /// Null, blank and 'None:' tokens, reference names and payloads that fail to unwrap all
        /// return a fresh empty record whose type reads as None.
        /// </summary>
        public AuthenticationTypes TokenParse(string buf)
        {
            AuthenticationTypes result = new AuthenticationTypes();
            if (buf == null || buf.Trim().Length == 0)
                return result;

            // Only one leading 'AuthRef:' is removed, the same as in IsNamed and SystemKey.
            if (buf.Trim().StartsWith("AuthRef:"))
                buf = Library.Strings.ReplaceFirst(buf, "AuthRef:", "").Trim();

            // Any empty key, return the empty key object
            if (buf.StartsWith("None:", System.StringComparison.OrdinalIgnoreCase))
                return result;

            // Cloud key is algorithmic and returned as is, no unwrapping
            if (buf.StartsWith(AuthenticationTypes.AuthType.AzureGraphGlobal.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
                // Only the type is restored; every other field stays empty, as TokenGet wrote no
                // payload for this type.
                result.AuthTypeSet(AuthenticationTypes.AuthType.AzureGraphGlobal.ToString());                
                return result;
            }

            // for now remove any remaining prefix bufers from the token
            if (buf.Contains(":"))
                buf = Library.Strings.MidZ(buf, buf.IndexOf(":") + 1, 100000);

            // Prevent unwrapping of none standard keys
            if (IsNamed(buf) == false)
            {
                // Decrypt, then base64-decode and unzip, then deserialize, the reverse of
                // TokenGet; a failure at any step replaces the result with an empty record.
                try
                {
                    // Remove the base addin overhead
                    buf = Library.Data.DecryptTripleDES(SecretK(), buf);
                    // Unzip the buffer for serialization
                    buf = galrarix.Library.Zip.NetUnzip(Convert.FromBase64String(buf));

                    result = SerializeReadString(buf);
                }
                catch
                {
                    result = new AuthenticationTypes();
                }
            }

            // Text after the first colon that IsNamed accepts (at most 40 characters, no colon, on
            // a None-typed instance) is taken as a key name and returns the empty record without
            // any decrypt attempt.
            return result;
        }

        /// <summary>
        /// Must stay equal to the literal that SystemKey puts in front.
        /// </summary>
        public string SystemKeyPrefix()
        {
            return "System.AuthType.List.";
        }
        // Return the key name by system key prefix
        public string SystemKey(string code)
        {
            // Prevent looptype errors
            code = Library.Strings.ReplaceFirst(code, "AuthRef:", "").Trim();
            // Remove any key reference, now named
            code = Library.Strings.ReplaceFirst(code, "Named:", "");

            // Example: 'AuthRef: Named:Mail' loses the first 'AuthRef:', is trimmed, loses
            // 'Named:' and becomes 'System.AuthType.List.Mail'.
            return "System.AuthType.List." + code.Trim();
        }
    }

    /// <summary>
    /// Saves and loads a set of records as one file: the XML is encrypted under a fixed export key
    /// separate from the token key and is not zipped, so list files and tokens cannot be read with
    /// each other's methods.
    /// </summary>
    public class AuthenticationTypesList
    {
        public List<AuthenticationTypes> items = new List<AuthenticationTypes>();

        public AuthenticationTypesList() { }

        public void SerializeWriteFile(string filename)
        {
            string buf = SerializeWriteString();
            buf = galrarix.Library.Data.EncryptTripleDES("AUTH_EXPORT_KEY_PLACEHOLDER", buf);
            System.IO.File.WriteAllText(filename, buf);
        }

        public string SerializeWriteString()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Expects the encrypted text that SerializeWriteFile writes, not plain XML; returns a new
        /// list and leaves this one unchanged.
        /// </summary>
        public AuthenticationTypesList SerializeFileRead(string filename)
        {
            string buf = System.IO.File.ReadAllText(filename);
            buf = galrarix.Library.Data.DecryptTripleDES("AUTH_EXPORT_KEY_PLACEHOLDER", buf);
            return SerializeReadString(buf);
        }

        public AuthenticationTypesList SerializeReadString(string buffer)
        {
            return (AuthenticationTypesList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }
    }
}
