/*
 * Holds one server user record and the rules for its packed fields. The password is kept in
 * passwordDetails.bufferRaw, encrypted with TripleDES keyed by the user's ID string, unless it
 * carries a "^Raw:" or "<^" prefix. The same buffer also holds overflow text from an LDAP path.
 * windowsUser holds both a Windows or AD name and an <instAR> instance access block, and
 * attributeID can encode an LDAP uid number. A SHA1 crc over these fields is checked by CrcIsValid
 * and refreshed by TransferReverse and Clone. Transfer and TransferReverse copy the record to and
 * from galrarix.Types.User.Item, and the TreeNodeSet overloads render it into a WinForms tree.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Server.User
{
    /// <summary>
    /// JalraNex USER
    /// </summary>
    public class Item : IComparable<Item>
    {
        /// <summary>
        /// Both versions are tried by CrcIsValid. TransferReverse and Clone always store a V2 crc.
        /// </summary>
        public enum CrcVersion
        {
            V1 = 0,
            V2 = 1
        }
        /// <summary>
        /// Chooses which password buffer CrcCalculate feeds into the hash. Default uses the stored
        /// buffer, NoPassword uses the encryption of an empty password under this ID, and
        /// RawIsBlank uses an empty string.
        /// </summary>
        public enum CrcMethod
        {
            Default = 0,
            NoPassword = 1,
            RawIsBlank = 2
        }
        private object lockThis = new object();
        /// <summary>
        /// GUID - Unique internal identifier.
        /// </summary>
        [XmlAttribute] public Guid ID = Guid.NewGuid();
        /// <summary>
        /// MUST BE UNIQUE Code for the user  
        /// </summary>
        [XmlAttribute] public string code = "";
        public string description = "";
        /// <summary>
        /// GROUP Identifier. DO NOT CHANGE
        /// </summary>
        public Guid groupID;

        /// <summary>
        /// GROUP Identifier. DO NOT CHANGE
        /// </summary>
        public galrarix.Server.UserGroup.Item group;

        public string email = "";
        /// <summary>
        /// Besides the Windows or AD name, this may carry an appended
        /// &lt;instAR&gt;…&lt;/instAR&gt; block (see InstanceAccessRestrictSet) and the first 100
        /// characters of an ldapAdsPath. It is part of the V2 crc input, so any change makes a
        /// stored V2 crc stop matching until it is recalculated.
        /// </summary>
        public string windowsUser = "";

        /// <summary>
        /// This is used as an additional ID property when the user is LDAP user.
        /// </summary>
        public Guid attributeID;

        public bool disabled;
        public bool adminRights;
        public string languageCode = "";
        /// <summary>
        /// Marked XmlIgnore, so XML serialization drops it. Clone and the Transfer methods copy it
        /// by hand.
        /// </summary>
        [XmlIgnore] public string twoFABuf = "";

        /// <summary>
        /// This is an unique checksum for validating user security. This field is NOT updated by replication. Use UserCrcUpdate from core/server to update it
        /// </summary>
        public string crc = "";
        /// <summary>
        /// The last date/time the user accessed the system log on for this profile. This field is NOT updated by replication,
        /// </summary>
        public DateTime lastLogon;
        /// <summary>
        /// The last date/time that a user updated this record. This field is NOT updated by replication,
        /// </summary>
        public DateTime lastModified;
        public galrarix.Server.ProductSettings.Details productSettings;

        /// <summary>
        /// User current password details
        /// </summary>
        public PasswordDetails passwordDetails = new PasswordDetails();
        /// <summary>
        /// CSV List of product codes which are user access restricted: <product:table type:inactive>
        /// </summary>
        public string productRestrictTablesInactive = "";
        /// <summary>
        /// System provided - Identifies the sysem is a replicated user
        /// </summary>
        [XmlIgnore] public bool isSyncUser;
        /// <summary>
        /// System provided - Identifies that the user is an LDAP repository user.
        /// </summary>
        [XmlIgnore] public bool isLDapUser;
        /// <summary>
        /// System provided - Identifies that the user is an AZURE active directory users.
        /// </summary>
        [XmlIgnore] public bool isAzureAdUser;
        /// <summary>
        /// System provided - Identifies that the user is an MS 360 user.
        /// </summary>
        [XmlIgnore] public bool isMsAccount;

        /// <summary>
        /// System provided - indicates the user has power user privelidges to do administrative tasks on the server instance enabled by deployment.xml (self.powerusers)
        /// </summary>
        [XmlIgnore] public bool isPowerUser;

        /// <summary>
        /// System provided - Identifies that the user needs to update crc
        /// </summary>
        [XmlIgnore] public bool processingRequired;

        /// <summary>
        /// System provided - The user is treated as expired once this date/time has passed.
        /// </summary>
        [XmlIgnore] public DateTime dateExpires;

        //======================================================================
        //CONSTRUCTOR
        //======================================================================
        public Item()
        {
            // Field initializers run before this body, so ID already holds a new Guid. The empty
            // password is therefore encrypted under that ID, and the setter also stamps
            // passwordDetails.lastChanged.
            password = "";
            lastModified = DateTime.UtcNow;
            lastLogon = Convert.ToDateTime("#1900/01/01#");
        }

        public Item(string code, string description, bool isAdmin)
        {
            this.code = code;
            this.description = description;
            this.adminRights = isAdmin;
            password = "";
            lastModified = DateTime.UtcNow;
            lastLogon = Convert.ToDateTime("#1900/01/01#");
        }

        /// <summary>
        /// Generate a new user
        /// </summary>
        /// <param name="core"></param>
        /// <param name="uniqueCode"></param>
        public Item(Core core, string uniqueCode)
        {
            code = uniqueCode;
            password = "";
            lastModified = DateTime.UtcNow;
            lastLogon = Convert.ToDateTime("#1900/01/01#");

            // If GetFullDetails returns false, groupID stays Guid.Empty and group stays null.
            UserGroup.Item g;
            if (core.server.userGroup.GetFullDetails(true, out g) == true)
            {
                groupID = g.ID;
                group = g;
            }
        }

        public string EmailDiscover()
        {
            string t = email.Trim();
            if (t.Length == 0 || t.Contains("@") == false)
            {
                if (code.Contains(" ") == false && code.Contains("@") && code.Contains("."))
                {
                    t = code;
                }
            }

            return t;
        }

        /// <summary>
        /// Returns the trimmed contents of the &lt;instAR&gt; block inside windowsUser. It returns
        /// "" when windowsUser is empty or FindBlock finds no block.
        /// </summary>
        public string InstanceAccessRestrictGet()
        {
            if(this.windowsUser.Length==0) return "";

            string buf, rest;
            if(Library.Strings.FindBlock("<instAR>","</instAR>",ref this.windowsUser,out rest,out buf))
            {
                return buf.Trim();
            }
            return "";
        }
        public void InstanceAccessRestrictAdd(string addList)
        {
            // With no windowsUser text there is no existing list to merge, so the new list is
            // written as is.
            if (this.windowsUser.Length == 0)
            { 
                InstanceAccessRestrictSet(addList);
                return;
            }
            string orgList = InstanceAccessRestrictGet();
            // Spaces and tabs are stripped before splitting, and empty entries are skipped in the
            // loop.
            addList = addList.ToString().
                Replace(" ", "").
                Replace("\t", "").
                Replace(",,", ",");
            string[] toAdd = addList.Split(',');

            foreach (string ao in toAdd)
            {
                if (ao.Trim().Length == 0) continue;
                // Entries are compared case-insensitively by wrapping both sides in commas, so "b"
                // does not match inside "ab". Example: orgList "a,b" with addList "B, c" skips B
                // and gives "a,b,c". The original casing of existing entries is kept.
                if (("," + orgList.ToLower()+",").Contains 
                    ("," + ao.ToLower() + "," )== false)
                {
                    if(orgList.Length>0)orgList+=",";
                    orgList += ao;
                }
            }
            InstanceAccessRestrictSet(orgList);
        }

        /// <summary>
        /// Accepts any object and uses its ToString text. Null or an empty result just removes the
        /// existing block and returns true.
        /// </summary>
        public bool InstanceAccessRestrictSet(object xlist)
        {
            string list = "";
            if (xlist == null) list = "";
            else
            {
                list = xlist.ToString().
                    Replace(" ", "").
                    Replace("\t", "").
                    Replace(",,", ",");
            }

            string a,b;
            // The text FindBlock returns in its first out parameter is removed from windowsUser
            // before any new block is appended, so at most one block is written by this method.
            if(Library.Strings.FindBlock("<instAR>", "</instAR>",ref this.windowsUser,out b,out a))
            {
                windowsUser = windowsUser.Replace(b,"");
            }

            if(list.Length>0)
            {
                string n = this.windowsUser + 
                    "<instAR>" +list +"</instAR>";
                // The combined text is capped at 250 characters. By this point the previous block
                // has already been stripped, so a false return leaves windowsUser without any
                // restriction block.
                if (n.Length > 250)
                {
                    return false;
                }
                this.windowsUser = n;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when a restriction list exists and names neither the running instance
        /// code nor the service code. A blank instance code is matched as "primary". Example: list
        /// "Primary, Test" with a blank App.instance.code becomes ",primary,test,", which contains
        /// ",primary,", so access is not denied.
        /// </summary>
        public bool InstanceAccessRestrictDenied()
        {
            string ar = InstanceAccessRestrictGet();
            if(ar.Length==0)
                return false;

            string code = App.instance.code;
            ar = "," + ar.ToLower().Replace(" ", "") + ",";
            if(code==null || code.Trim().Length==0) code = "primary";
            if (ar.Contains("," + code.ToLower() + ","))
                return false;

            // App.serviceCode is read without a null check, so it must not be null when a
            // restriction list exists.
            if (App.serviceCode.Length > 0&&ar.Contains ("," + App.serviceCode.ToLower () + ","))
                return false;

            return true;
        }

        /// <summary>
        /// XmlIgnore because the value is persisted only through passwordDetails.bufferRaw. The
        /// buffer is encrypted with the ID string, so decoding needs the same ID that encoded it.
        /// </summary>
        [XmlIgnore]
        public string password
        {
            get
            {
                try
                {
                    // A "<^" prefix means the buffer was written by the ldapAdsPath setter. LDAP
                    // users get "" here. Other users get MidZ of the buffer from position 2.
                    if (this.passwordDetails.bufferRaw.StartsWith("<^"))
                    {
                        if (isLDapUser) return "";
                        return Library.Strings.MidZ(this.passwordDetails.bufferRaw, 2, 1000);
                    }
                    else if (this.passwordDetails.bufferRaw.StartsWith("^Raw:"))
                    {
                        // "^Raw:" buffers are stored unencrypted and are returned including the
                        // prefix.
                        return this.passwordDetails.bufferRaw;
                    }
                    return Library.Data.DecryptTripleDES(this.ID.ToString(), this.passwordDetails.bufferRaw);
                }
                catch (Exception er)
                {
                    // On a decrypt failure the buffer is replaced by an encrypted empty password
                    // and the user is disabled before the exception is rethrown. Callers that
                    // merely read the password can therefore change the record.
                    passwordDetails.bufferRaw = Library.Data.EncryptTripleDES(this.ID.ToString(), "");
                    this.disabled = true;
                    throw new Exception("Invalid encryption data found on user password '" + this.code + "'\r\n" + er.Message);
                }
            }
            set
            {
                this.passwordDetails.bufferRaw = PasswordRawBufferGet(value);
                this.passwordDetails.lastChanged = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Values starting with "^Raw:" pass through unchanged. Anything else is
        /// TripleDES-encrypted with this ID's string as the key.
        /// </summary>
        string PasswordRawBufferGet(string password)
        {
            string rawOut = "";
            if (password != null && password.StartsWith("^Raw:"))
            {
                rawOut = password;
            }
            else
            {
                rawOut = Library.Data.EncryptTripleDES(this.ID.ToString(), password);
            }
            return rawOut;
        }

        public bool IsWindowsUserGroupMeta()
        {
            return Library.Security.IsJalranexUserWindowsGroupMeta(this.code, this.description);
        }

        /// <summary>
        /// The uid number lives in the last Guid segment of attributeID. The getter skips the
        /// 24-character "00000000-0000-0000-0000-" prefix and parses up to 15 following characters.
        /// Example: attributeID ending "000000001234" yields 1234. An empty Guid or a parse failure
        /// yields 0.
        /// </summary>
        [XmlIgnore]
        public int ldapUidNumber {
            get {
                try
                {
                    if (this.attributeID.Equals(Guid.Empty)) 
                        return 0;

                    return Library.Data.ValInt(Library.Strings.MidZ(this.attributeID.ToString(), ("00000000-0000-0000-0000-").Length, 15));
                }
                catch
                {
                    return 0;
                }
            }
            set {
                // Zero or negative values clear attributeID instead of encoding it.
                if (value > 0)
                {
                    this.attributeID = LdapUidNumberAsGuidGet(value);
                }
                else
                {
                    this.attributeID = Guid.Empty;
                }
            }
        }

        public Guid LdapUidNumberAsGuidGet(int value)
        {
            if (value > 0)
            {
                // Pads the number to 10 decimal digits after "00", filling the 12-character last
                // Guid segment. Example: 1234 gives 00000000-0000-0000-0000-000000001234. The
                // largest int has 10 digits, so it always fits.
                return new Guid(string.Format("00000000-0000-0000-0000-00{0:0000000000}", value));
            }
            return Guid.Empty;
        }

        /// <summary>
        /// This is a XmlIgnore property, it changes windowsUser and passwordDetails
        /// </summary>
        [XmlIgnore]
        public string ldapAdsPath
        {
            // Paths are split across two fields. Up to 100 characters go in windowsUser and the
            // next up to 95 go in bufferRaw after the "<^" marker. Setting this property
            // overwrites the password buffer, which is why the password getter returns "" for LDAP
            // users.
            get
            {
                int maxAdSizeLen = 100;
                // The tail is appended only when windowsUser has reached 100 characters. Example:
                // a 130-character path is stored as 100 + "<^" + 30 and read back whole. A path of
                // exactly 100 characters takes the else branch of the setter and reads back
                // unchanged because the tail is empty.
                if (this.windowsUser.Length >= maxAdSizeLen)
                {
                    return this.windowsUser + Library.Strings.ReplaceFirst(this.passwordDetails.bufferRaw, "<^", "");
                }
                else
                {
                    return this.windowsUser;
                }
            }
            set
            {
                int maxAdSizeLen = 100;
                if (value.Length > maxAdSizeLen)
                {
                    this.windowsUser = Library.Strings.MidZ(value, 0, maxAdSizeLen);
                    // Characters beyond position 195 of the value are dropped.
                    this.passwordDetails.bufferRaw = "<^" + Library.Strings.MidZ(Library.Strings.MidZ(value, maxAdSizeLen, 1000), 0, 95);
                }
                else
                {
                    this.windowsUser = value;
                    this.passwordDetails.bufferRaw = "<^";
                }
            }
        }

        /// <summary>
        /// Checks run in order and the first match returns. Checking is skipped when App.crcCheck
        /// is off, when code contains "+", or when the buffer is "&lt;^" or "^Raw:" form. Otherwise
        /// the stored crc must equal one of the six version and method combinations.
        /// </summary>
        public bool CrcIsValid()
        {
            if (!App.crcCheck) 
                return true;

            if (this.code.Contains("+")) // dynamic filter used for record security
                return true;

            if (this.passwordDetails.bufferRaw.StartsWith("<^")) 
                return true;

            if (this.passwordDetails.bufferRaw.StartsWith("^Raw:")) //indicates that no encryption has been applied
                return true;

            if (this.crc.Equals(this.CrcCalculate(CrcVersion.V1, CrcMethod.Default))) 
                return true;

            if (this.crc.Equals(this.CrcCalculate(CrcVersion.V2, CrcMethod.Default))) 
                return true;

            if (this.crc.Equals(this.CrcCalculate(CrcVersion.V1, CrcMethod.NoPassword))) 
                return true;

            if (this.crc.Equals(this.CrcCalculate(CrcVersion.V2, CrcMethod.NoPassword))) 
                return true;

            if (this.crc.Equals(this.CrcCalculate(CrcVersion.V1, CrcMethod.RawIsBlank))) 
                return true;

            if (this.crc.Equals(this.CrcCalculate(CrcVersion.V2, CrcMethod.RawIsBlank))) 
                return true;

            return false;
        }

        /// <summary>
        /// V1 is the SHA1 of ID, groupID, attributeID, code, the chosen password buffer and email,
        /// concatenated. V2 hashes the V1 result again together with windowsUser, the password
        /// policy fields and App.systemDatabaseID. Changing any of these fields, or the field
        /// order, changes the crc.
        /// </summary>
        public string CrcCalculate(CrcVersion version, CrcMethod method)
        {
            string newRawPassword = "";
            if (method == CrcMethod.NoPassword)
                newRawPassword = this.PasswordRawBufferGet("");
            else if(method== CrcMethod.RawIsBlank)
                newRawPassword = "";
            else
                newRawPassword= this.passwordDetails.bufferRaw;

            //---------------------version one -----------------------------------------------------------
            string txt = this.ID.ToString() +
                    this.groupID.ToString() +
                    this.attributeID.ToString() +
                    this.code +
                    newRawPassword +
                    this.email;
            string crc = Library.Data.HashSHA1(txt);

            if (version == CrcVersion.V2)
            {
                //---------------------version two  -----------------------------------------------------------
                //THIS FIXES WINDOWS AD CHANGES CAUSING THE USER VAAIDATTION TO FAIL 26/5/2017
                //=========================================================
                //Changing this algorithm breaks the current server.xml files in the wild. The newest versions
                //will fix the errors on server startup.
                txt = this.windowsUser +
                    this.passwordDetails.historyBuffer +
                    this.adminRights.ToString().ToLower() +
                    this.passwordDetails.changeNextLogon.ToString().ToLower() +
                    this.passwordDetails.historyCount.ToString().ToLower() +
                    this.passwordDetails.complexity.ToString().ToLower() +
                    this.passwordDetails.miniumLength.ToString().ToLower() +
                    this.passwordDetails.miniumAgeInDays.ToString().ToLower();
                // Because App.systemDatabaseID is part of the hash, a V2 crc computed under one
                // system database ID does not match under another.
                crc = Library.Data.HashSHA1(crc + txt + App.systemDatabaseID.ToString());
            }
            return crc;
        }

        public string TwoFAGetSecret(string access)
        {
            string td; bool al;
            return TwoFAGetSecret(access, out td, out al);
        }

        /// <summary>
        /// Returns "" and leaves the out values empty and false unless twoFABuf is non-empty and
        /// access equals the expected literal. Decoding is done by Security2FA.Util.TwoFASecretGet.
        /// </summary>
        public string TwoFAGetSecret(string access, out string trustedDevices, out bool adminLocked)
        {
            trustedDevices = "";
            adminLocked = false;
            if (this.twoFABuf.Length > 0 && access.Equals("SL_2FA_@"))
                return galrarix.Library.Security2FA.Util.TwoFASecretGet(access, this.twoFABuf, out trustedDevices, out adminLocked);

            return "";
        }

        public void TwoFASet(string access, string secret, string trustedDevices, bool adminLocked)
        {
            // Any other access value leaves twoFABuf unchanged, with no error.
            if (access.Equals("SL_2FA_@"))
                this.twoFABuf = galrarix.Library.Security2FA.Util.TwoFABufGet("SL_2FA_@", secret, trustedDevices, adminLocked);
        }

        /// <summary>
        /// Copies identity, flags and runtime-only fields into the shared type. Password details
        /// are copied only when includePwd is true. crcIsValid is evaluated on this record at
        /// transfer time.
        /// </summary>
        public galrarix.Types.User.Item Transfer(bool includePwd)
        {
            galrarix.Types.User.Item ui = new galrarix.Types.User.Item(this.ID, this.code, this.description, this.groupID, this.disabled);
            ui.adminRights = this.adminRights;
            ui.isLDapUser = this.isLDapUser;
            ui.isAzureAdUser = this.isAzureAdUser;
            ui.isMsAccount = this.isMsAccount;
            ui.isPowerUser = this.isPowerUser;
            ui.isSyncUser = this.isSyncUser;
            ui.twoFABuf = this.twoFABuf;
            ui.attributeID = this.attributeID;
            ui.languageCode = this.languageCode;
            ui.email = this.email;
            // Unlike EmailDiscover, this fallback applies only when email is empty. It does not
            // check code for spaces or check email for "@".
            if (this.email.Length == 0)
            {
                if (this.code.Contains("@") && this.code.Contains("."))
                {
                    ui.email = this.code;
                }
            }
            ui.windowsUser = this.windowsUser;
            ui.dateExpires = this.dateExpires;

            if (includePwd)
            {
                if (ui.pwdDetails == null)
                {
                    ui.pwdDetails = new galrarix.Types.User.PasswordDetails();
                }
                ui.pwdDetails.bufferRaw = this.passwordDetails.bufferRaw;
                ui.pwdDetails.changeNextLogon = this.passwordDetails.changeNextLogon;
                ui.pwdDetails.complexity = this.passwordDetails.complexity;
                ui.pwdDetails.historyBuffer = this.passwordDetails.historyBuffer;
                ui.pwdDetails.historyCount = this.passwordDetails.historyCount;
                ui.pwdDetails.lastChanged = this.passwordDetails.lastChanged;
                ui.pwdDetails.miniumAgeInDays = this.passwordDetails.miniumAgeInDays;
                ui.pwdDetails.miniumLength = this.passwordDetails.miniumLength;
                ui.pwdDetails.notifyPwdChange = this.passwordDetails.notifyPwdChange;
                ui.pwdDetails.notifySignInApp = this.passwordDetails.notifySignInApp;
                ui.pwdDetails.notifySignInWeb = this.passwordDetails.notifySignInWeb;
            }

            ui.crcIsValid = CrcIsValid();
            return ui;
        }

        /// <summary>
        /// Overwrites identity and flag fields from ui. Password details are overwritten only when
        /// ui.pwdDetails is non-null. Fields not in the shared type are left as they are, such as
        /// group, lastLogon, lastModified, productSettings and productRestrictTablesInactive. group
        /// is not refreshed even when groupID changes.
        /// </summary>
        public void TransferReverse(galrarix.Types.User.Item ui)
        {
            this.ID = ui.ID;
            this.code = ui.code;
            this.description = ui.description;
            this.groupID = ui.groupID;
            this.disabled = ui.disabled;
            this.adminRights = ui.adminRights;
            this.isLDapUser = ui.isLDapUser;
            this.isAzureAdUser = ui.isAzureAdUser;
            this.isMsAccount = ui.isMsAccount;
            this.isPowerUser = ui.isPowerUser;
            this.isSyncUser = ui.isSyncUser;
            this.twoFABuf = ui.twoFABuf;
            this.attributeID = ui.attributeID;
            this.languageCode = ui.languageCode;
            this.email = ui.email;
            this.windowsUser = ui.windowsUser;
            this.dateExpires = ui.dateExpires;
            if (ui.pwdDetails != null)
            {
                this.passwordDetails.bufferRaw =  ui.pwdDetails.bufferRaw ;
                this.passwordDetails.changeNextLogon = ui.pwdDetails.changeNextLogon;
                this.passwordDetails.complexity = ui.pwdDetails.complexity;
                this.passwordDetails.historyBuffer = ui.pwdDetails.historyBuffer;
                this.passwordDetails.historyCount = ui.pwdDetails.historyCount;
                this.passwordDetails.lastChanged = ui.pwdDetails.lastChanged ;
                this.passwordDetails.miniumAgeInDays = ui.pwdDetails.miniumAgeInDays ;
                this.passwordDetails.miniumLength = ui.pwdDetails.miniumLength ;
                this.passwordDetails.notifyPwdChange = ui.pwdDetails.notifyPwdChange ;
                this.passwordDetails.notifySignInApp = ui.pwdDetails.notifySignInApp;
                this.passwordDetails.notifySignInWeb = ui.pwdDetails.notifySignInWeb;
            }
            // The crc is recomputed from the copied state, so CrcIsValid matches right afterwards
            // even if ui came from a record with an invalid crc.
            this.crc = CrcCalculate(CrcVersion.V2, CrcMethod.Default);
        }

        #region IComparable<Item> Members

        /// <summary>
        /// Orders users case-insensitively by code. other must not be null, because other.code is
        /// dereferenced.
        /// </summary>
        public int CompareTo(Item other)
        {
            return this.code.ToLower().CompareTo(other.code.ToLower());
        }

        #endregion

        /// <summary>
        /// Colours are set in sequence so later rules override earlier ones. Disabled grey replaces
        /// the admin blue, and an invalid crc, checked last, replaces both. Exceptions are logged
        /// through ShowError, not rethrown.
        /// </summary>
        public void TreeNodeSet(System.Windows.Forms.TreeNode node)
        {
            try
            {
                if (this.adminRights)
                    node.ForeColor = System.Drawing.Color.Blue;
                else
                    node.ForeColor = System.Drawing.Color.Black;
                node.BackColor = System.Drawing.Color.White;

                if (this.disabled)
                    node.ForeColor = System.Drawing.Color.DarkGray;
                if (this.description.Length > 0)
                    node.Text = this.code + " - " + this.description;
                else
                    node.Text = this.code;

                if (this.code.Contains("\\"))
                    node.ImageKey = "UserWindows";
                else
                    node.ImageKey = "User";

                if (!this.CrcIsValid())
                {
                    node.Text += " (Invalid CRC)";
                    if (this.disabled)
                    {
                        node.BackColor = System.Drawing.Color.LightCoral;
                        node.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        node.BackColor = System.Drawing.Color.DarkRed;
                        node.ForeColor = System.Drawing.Color.White;
                    }
                }
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = this;
            }
            catch (Exception er)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        /// <summary>
        /// Builds the label by appending markers in a fixed order: power user, account source,
        /// password state, 2FA, access list and expiry. The disabled and CRC colour rules run last
        /// so they win. Exceptions, including a decrypt failure from the password getter, are
        /// logged and leave the node partly set.
        /// </summary>
        public void TreeNodeSet(System.Windows.Forms.TreeNode node, Core core, Localization localization)
        {
            try
            {
                node.ForeColor = System.Drawing.Color.Black;
                node.BackColor = System.Drawing.Color.White;

                if (this.adminRights)
                    node.ForeColor = System.Drawing.Color.Blue;
                else
                    node.ForeColor = System.Drawing.Color.Black;

                if (this.description.Length > 0)
                    node.Text = this.code + " - " + this.description;
                else
                    node.Text = this.code;

                // This is the only place the "** " prefix is added, so power users stand out at
                // the start of the label.
                if(this.isPowerUser)
                    node.Text = "** " + node.Text;

                if (this.isLDapUser)
                {
                    if(!this.attributeID.Equals(Guid.Empty))
                        node.Text += " (LDAP:" + ldapUidNumber.ToString() + ")";
                    else
                        node.Text += " (LDAP)";
                }
                else if (this.isAzureAdUser)
                {
                    if(this.attributeID.Equals(Guid.Empty))
                        node.Text += " ☁(Azure)";
                    else
                        node.Text += " (Azure)";
                }
                else if (this.isMsAccount)
                {
                    node.Text += " (Microsoft)";
                }
                else if (!this.disabled && !this.isSyncUser)
                {
                    if (this.password.Length == 0)
                    {
                        // Codes containing a backslash are skipped for the blank-password warning.
                        // Codes that look like an email address get a different message from other
                        // blank-password users.
                        if (this.code.Contains("\\") == false)
                        {
                            if (this.code.Contains("@") && this.code.Contains("."))
                            {
                                //Normal user
                                node.BackColor = System.Drawing.Color.PeachPuff;
                                node.ForeColor = System.Drawing.Color.Black;
                                node.Text += " (" + localization.GetText("PasswordAndAccTypeCheck") + ")";
                            }
                            else
                            {
                                node.BackColor = System.Drawing.Color.PeachPuff;
                                node.ForeColor = System.Drawing.Color.Black;
                                node.Text += " 🔓(" + localization.GetText("PasswordIsBlank") + ")";
                            }
                        }
                    }else
                    {
                        if (!Library.Data.PasswordIsComplex(this.password))
                        {
                            node.BackColor = System.Drawing.Color.LightGoldenrodYellow;
                            node.ForeColor = System.Drawing.Color.Black;
                            node.Text += " 🔓(" + localization.GetText("PasswordIsWeak") + ")";
                        }
                    }
                }

                if (this.twoFABuf.Length > 0)
                {
                    node.Text += " 🔒(2FA)";
                }

                if(this.InstanceAccessRestrictGet().Length>0)
                {
                    node.Text += "  ▤[" + this.InstanceAccessRestrictGet() + "]";
                }

                // Dates with Year 1000 or below, such as the default DateTime with year 1, are
                // treated as "no expiry". Expiry is compared against local DateTime.Now.
                if(this.dateExpires.Year>1000)
                {
                    if(this.dateExpires.CompareTo(DateTime.Now)<=0)
                    {
                        node.Text += " 🔚(" + localization.GetText("IntervalExpired") + ")";
                        node.ForeColor = System.Drawing.Color.DarkRed;
                    }
                    else
                    {
                        node.Text += " <=(" + Library.Strings.FormatObject(this.dateExpires) + ")";
                    }
                }

                if (this.isAzureAdUser)
                {
                    if (this.isSyncUser)
                        node.ImageKey = "UserAdd";
                    else
                        node.ImageKey = "Businessman";
                }
                else if(this.isMsAccount)
                {
                    if (this.isSyncUser)
                        node.ImageKey = "UserAdd";
                    else
                        node.ImageKey = "Businessman2";
                }
                else if (this.isSyncUser)
                {
                    node.ImageKey = "UserAdd";
                }
                else if (this.code.Contains("\\"))
                {
                    node.ImageKey = "UserWindows";
                }
                else
                {
                    node.ImageKey = "User";
                }

                // Microsoft, Azure and backslash-coded users are flagged when they have a
                // non-empty password, and this overrides the earlier colours.
                if (this.isMsAccount || this.isAzureAdUser || this.code.Contains("\\"))
                {
                    if (this.password != null && this.password.Length > 0)
                    {
                        node.Text += " (Password should be blank!)";
                        node.BackColor = System.Drawing.Color.DarkRed;
                        node.ForeColor = System.Drawing.Color.White;
                    }
                }

                // Disabled users are reset to white and grey here, discarding the earlier warning
                // colours. Only the CRC block below can recolour them.
                if (this.disabled)
                {
                    node.BackColor = System.Drawing.Color.White;
                    node.ForeColor = System.Drawing.Color.DarkGray;
                }

                if (!this.CrcIsValid())
                {
                    node.Text += " (Invalid CRC)";
                    if (this.disabled)
                    {
                        node.BackColor = System.Drawing.Color.LightCoral;
                        node.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        node.BackColor = System.Drawing.Color.DarkRed;
                        node.ForeColor = System.Drawing.Color.White;
                    }
                }
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                // Unlike the other overload, Tag holds a DetailsEdit built from core and
                // localization instead of the Item itself.
                node.Tag = new DetailsEdit(core, this, localization);
            }
            catch (Exception er)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        /// <summary>
        /// Copies through an XML round trip, so XmlIgnore fields are restored by hand afterwards.
        /// group is detached during serialization and put back on both objects.
        /// </summary>
        public Item Clone(bool newID)
        {
            UserGroup.Item tmp = this.group;
            this.group = null;
            Item n = (Item)Library.Serialize.XmlStringRead(Library.Serialize.XmlStringWrite(this), this.GetType());
            this.group = tmp;
            n.isSyncUser = this.isSyncUser;
            n.isLDapUser = this.isLDapUser;
            n.isAzureAdUser = this.isAzureAdUser;
            n.isMsAccount = this.isMsAccount;
            n.isPowerUser = this.isPowerUser;
            n.dateExpires = this.dateExpires;
            n.group = tmp;

            if (newID)
            {
                if (n.twoFABuf.Length > 0) n.twoFABuf = "";  //<<<<不可使相同所以醬做
                // The password is read before the ID changes, because the buffer is encrypted with
                // the old ID. Setting it on the copy re-encrypts it under the new ID and updates
                // lastChanged.
                string pass = this.password;
                n.ID = Guid.NewGuid();
                n.password = pass;
                n.attributeID = Guid.Empty;
                // The new ID and the cleared attributeID change the V1 input, so the crc must be
                // recalculated or CrcIsValid would fail for the copy.
                n.crc = n.CrcCalculate(CrcVersion.V2, CrcMethod.Default);
            }
            else
            {
                // Without a new ID the crc survives through serialization, but twoFABuf does not,
                // so it is copied back here.
                if (this.twoFABuf.Length > 0) n.twoFABuf = this.twoFABuf;
            }

            return n;
        }
    }
}
