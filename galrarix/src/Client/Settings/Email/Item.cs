/*
 * Holds one mail-sending configuration that is stored as XML attributes. The password and client
 * secret are kept only in encrypted form in attribute1 and attribute2, keyed by the item's own ID,
 * and the password and clientSecret properties convert between plain text and those stored fields
 * on every access. Reading enabled can first fill in host, SSL and port for one recognised mail
 * domain. It then decides whether the item is usable, either through the tenant, client and secret
 * trio or through host, user name and password.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using System.Linq;

namespace galrarix.Client.Settings.Email
{
    [Serializable()]
    [XmlType(Namespace = "Schema.Client.Settings", TypeName = "EmailItem")]
    public class Item
    {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public string host = "";
        /// <summary>
        /// Reading this property changes the item: a blank or "auto" host for a user of the
        /// recognised domain is rewritten the first time the item is checked.
        /// </summary>
        [XmlIgnore]
        public bool enabled
            {
            get {
                
                if(host.Length == 0 || host.Equals("auto", StringComparison.OrdinalIgnoreCase) == true)
                    {
                    if(userName.ToLower().Contains("@gmx.com") == true)
                        {
                        host = "mail.gmx.com";
                        useSSL = true;
                        // A port is supplied only when none is usable: blank or "0" becomes "587",
                        // while "25" is kept.
                        if(port.Length == 0 || Data.ValInt(port) <= 0)
                            {
                            port = "587";
                            }
                        }
                    }
                // The trio test runs first, so an item with tenant, client and secret counts as
                // enabled even with an empty host.
                if(string.IsNullOrEmpty(this.tenantId) == false && string.IsNullOrEmpty(this.clientId) == false && 
                    string.IsNullOrEmpty(this.clientSecret) == false) return true;
                if (host.Length == 0 || userName.Length == 0 || password.Length == 0) return false;
                return true;
                }
            }
        [XmlAttribute]
        public string port = "";
        [XmlAttribute]
        public bool useSSL = true;
        [XmlAttribute]
        public string userName = "";
        /// <summary>
        /// The key is "E" plus the ID, so a password reads back only under the ID it was written
        /// with. Under any other ID the decryption lands in the catch and yields the marker text.
        /// </summary>
        [XmlIgnore]
        public string password
            {
            get
                {
                try
                    {
                    if(this.attribute1.Length == 0) return "";
                    return Data.DecryptTripleDES("E" + ID.ToString(), this.attribute1);
                    }
                catch
                    {
                    // The marker is non-empty, so the length check in enabled treats an unreadable
                    // password as present.
                    return "!!invalid_password";
                    }
                }
            set
                {
                this.attribute1 = Data.EncryptTripleDES("E" + ID.ToString(), value);
                }

            }

        [XmlAttribute]
        public string oAuthService = "";
        [XmlAttribute]
        public string tenantId = "";
        [XmlAttribute]
        public string clientId = "";
        [XmlIgnore]
        public string clientSecret
            {
            get
                {
                try
                    {
                    if (string.IsNullOrEmpty(this.attribute2)) return "";
                    return Data.DecryptTripleDES("E" + ID.ToString(), this.attribute2);
                    }
                catch
                    {
                    return "!!invalid_clientSecret";
                    }
                }
            set
                {
                this.attribute2 = Data.EncryptTripleDES("E" + ID.ToString(), value);
                }

            }

        [XmlAttribute]
        public string fromAddress = "";

        [XmlAttribute]
        public string attribute1 = "";
        [XmlAttribute]
        public string attribute2 = "";

        [XmlAttribute]
        public bool sendAsync = false;



        public Item() { }

        /// <summary>
        /// Applies the same trio test as enabled, without the host auto-fill.
        /// </summary>
        public bool IsOAthu2Mode()
        {
            if (string.IsNullOrEmpty(this.tenantId) == false && 
                string.IsNullOrEmpty(this.clientId) == false && 
                string.IsNullOrEmpty(this.clientSecret) == false)
                return true;
            else
                return false;
        }
    }
}
