/*
 * Holds the access rules for one writeback table: a user name and token, listing and logon
 * switches, an ID, three attribute strings, a list of per-group restriction items and a
 * membership-based listing switch. The accessCode property keeps the access code encrypted in
 * attribute1 with Triple DES, using "P" plus the text of ID as the key input. ID is therefore part
 * of the key: it must hold its final value before accessCode is set, and changing it afterwards
 * makes the stored code unreadable. Because ID and attribute1 are both serialized and accessCode
 * is not, an XML round trip keeps the code readable.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Types.Writeback
{
    // represents the security settings for a write-back table, allowing administrators to define which user groups have access to the table and what specific actions they are allowed to perform on the data (insert, update, delete).

    [Serializable, XmlType("WritebackSettingsSecurity", Namespace = "Types.WriteBack")]
    public class SettingsSecurity
    {
        // represents the username  of the user for table access, this is used in conjunction with the userToken to access the table and perform CRUD operations
        [XmlAttribute]
        public string userName = "";

        // system generated unique user token for table access, this is used in conjunction with the userName to access the table and perform CRUD operations
        [XmlAttribute]
        public string userToken = "";

        // administrative functions to define whether this table is included in table-open listings and/or forms, where they need to be viewable (actively used)
        [XmlAttribute]
        public bool showInListings = true;

        // if true this user must login or be indentifiable in some way as the table holder, otherwise it cannot be accessed.
        // This simply means that the user interface must show a login prompt when the table is opened
        // and the user must enter their username and password before being able to access the table and perform CRUD operations,
        // in relation to writeback this is used for auditing which results in the data being update-able.
        [XmlAttribute]
        public bool requiresLogon = true;

        // identity of the table configuration - this does not translate to a table in SQL - this will be the table reference for user rights
        // which do relate to kind of mapping to the table in some way
        // When the user is trying to establish access the ID is used to determine how to work with the data that is coming in to the table
        // When this is not present it effectively inherits from the configuration against it's "parent" - doesn't make sense to have a table and to not show it
        // In this scenario if the restrictItems list is empty there will be no additional restrictions on how the user accesses the table, but if it's not empty
        // the user must have the specified restrictions on how they access the table, such as only allowing insert or only allowing update, etc.
        public Guid ID = System.Guid.NewGuid();

        // attribute1 holds the encrypted access code, see accessCode
        public string attribute1 = "";

        // attribute2 is not used
        public string attribute2 = "";

        // attribute3 is not used
        public string attribute3 = "";

        // mapping of security items which actually will be there to manage both "task" and table rights - but they need management
        [XmlElement("SettingsSecurityRestrictItem")]
        public System.Collections.Generic.List<SettingsSecurityRestrictItem> restrictItems = new System.Collections.Generic.List<SettingsSecurityRestrictItem>();

        // indiciates whether the table this belongs to is only visibile to users when they are members of the relevant user groups which have access to this module/form/page.
        // This presumes that the actual page/user group is configured with the full settings for the data model the module is used with - including the tables within them
        // such as the header block.
        // This is based on "user rights" rather than functionality rights.
        public bool showInListingOnlyWhenMember = true;

        // serialization automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public SettingsSecurity() { }
        
        // enables a cleaner API for working with the access code within the security settings.  The access code is stored in the attribute1 field but is encrypted using a key derived from the ID of these settings
        // in a way that allows it to be securely stored and easily retrieved for authentication purposes.  The accessCode property provides a convenient way to access and set the decrypted access code, while the underlying implementation handles the encryption and decryption details.
        [XmlIgnore]
        public string accessCode
        {
            get
            {
                try
                {
                    // An empty attribute1 means no code has been set, so the getter returns ""
                    // without trying to decrypt.
                    if (attribute1.Length == 0)
                        return "";
                    // Any failure, such as a changed ID or an altered attribute1, is caught and
                    // turned into the fixed text "!!access code", so callers see that text instead
                    // of an exception.
                    return Data.DecryptTripleDES("P" + ID.ToString(), attribute1);
                }
                catch { return "!!access code"; }
            }
            set
            {
                // Encryption uses the current ID, so the setter must run after ID is final;
                // copying attribute1 into another instance with a different ID leaves a value that
                // will not decrypt there.
                attribute1 = Data.EncryptTripleDES("P" + ID.ToString(), value);
            }
        }
    }
}
