/*
 * Describes one user account for XML storage and for display in a Windows Forms tree. The LDAP uid
 * number has no field of its own: ldapUidNumber and LdapUidNumberAsGuidGet pack it into the last
 * group of attributeID. CompareTo orders users by code ignoring case. TreeNodeSet turns the
 * account flags, password state, expiry and CRC flag into a tree node's text, colours and icons,
 * and stores the item in the node's Tag.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Types.User;

[XmlType(Namespace = "Types.User", TypeName = "UserItem")]
[Serializable()]
public class Item
    : IComparable<Item>
{
    [XmlAttribute()] public Guid ID;
    [XmlAttribute()] public string code;
    [XmlAttribute()] public string description = "";
    [XmlAttribute()] public Guid groupID;
    [XmlAttribute()] public bool disabled;
    [XmlAttribute()] public bool adminRights;
    [XmlAttribute()] public bool isSyncUser;
    [XmlAttribute()] public bool isLDapUser;
    [XmlAttribute()] public bool isAzureAdUser;
    [XmlAttribute()] public bool isMsAccount;
    [XmlAttribute()] public bool isPowerUser;

    [XmlAttribute()] public Guid attributeID;
    [XmlAttribute()] public DateTime dateExpires;
    /// <summary>
    /// Not serialized. Reading unpacks the number from attributeID and gives 0 for an empty GUID or
    /// on any failure; writing packs a positive value, or clears attributeID for zero and below.
    /// </summary>
    [XmlIgnore()] public int ldapUidNumber
    {
        get
        {
            try
            {
                if (attributeID == Guid.Empty)
                {
                    return 0;
                }

                var string36a = attributeID.ToString();
                const string string36a_prefix = "00000000-0000-0000-0000-";
                // MidZ gets the 24-character prefix length as its start and 15 as its count, and
                // Data.ValInt parses what it returns. For uid 1234 the GUID text is
                // 00000000-0000-0000-0000-000000001234.
                string string36b = Strings.MidZ(string36a, string36a_prefix.Length, 15);
                var xreturn = Data.ValInt(string36b);
                return xreturn;
            }
            catch
            {
                return 0;
            }
        }
        set
        {
            if (value > 0)
            {
                attributeID = LdapUidNumberAsGuidGet(value);
            }
            else
            {
                attributeID = Guid.Empty;
            }
        }
    }

    [XmlAttribute()] public string other = "";
    [XmlAttribute()] public string languageCode = "";
    [XmlAttribute()] public string twoFABuf = "";
    [XmlAttribute()] public string email = "";
    [XmlAttribute()] public string windowsUser = "";
    [XmlAttribute()] public bool crcIsValid = true;
    public PasswordDetails pwdDetails = new();

    public Item()
    {
    }

    public Item(string code, string description, Guid groupID, bool adminRights)
    {
        ID = Guid.NewGuid();
        this.code = code;
        this.description = description;
        this.groupID = groupID;
        this.adminRights = adminRights;
    }

    public Item(Guid ID, string code, string description, Guid groupID, bool disabled)
    {
        this.ID = ID;
        this.code = code;
        this.description = description;
        this.groupID = groupID;
        this.disabled = disabled;
    }

    public int CompareTo(Item other)
    {
        // Comparing lowercased codes makes sorting case-insensitive, so u0002 sorts before U0010.
        return code.ToLower().CompareTo(other.code.ToLower());
    }
    

    /// <summary>
    /// Returns the code alone, or code / description when a description is set, for example U0001 /
    /// Sales.
    /// </summary>
    public string GetNodeDescription()
    {
        var xreturn = code;
        if (description.Length > 0)
        {
            xreturn = xreturn + " / " + description;
        }

        return xreturn;
    }

    /// <summary>
    /// Decorates the node in a fixed order, and later steps override earlier colours. The order is:
    /// base text and admin colour, power-user prefix, account-source or password markers, 2FA and
    /// expiry suffixes, final image, disabled grey, and the CRC warning last. Any exception goes to
    /// Debug.Log.ShowError instead of propagating.
    /// </summary>
    public void TreeNodeSet(TreeNode node)
    {
        try
        {
            node.ForeColor = System.Drawing.Color.Black;
            node.BackColor = System.Drawing.Color.White;

            if (adminRights)
            {
                node.ForeColor = System.Drawing.Color.Blue;
            }
            else
            {
                node.ForeColor = System.Drawing.Color.Black;
            }


            if (description.Length > 0)
            {
                node.Text = code + " - " + description;
            }
            else
            {
                node.Text = code;
            }

            if (code.Contains("\\"))
            {
                node.ImageKey = "UserWindows";
            }
            else
            {
                node.ImageKey = "User";
            }

            if (isPowerUser)
            {
                node.Text = "** " + node.Text;
            }

            // The account-source markers are exclusive and checked in this order: LDAP (with its
            // uid when attributeID is set), Azure, Microsoft. The password check runs only for the
            // remaining accounts that are neither disabled nor synced.
            if (isLDapUser)
            {
                if (!attributeID.Equals(Guid.Empty))
                {
                    node.Text = node.Text + " (LDAP:" + ldapUidNumber + ")";
                }
                else
                {
                    node.Text = node.Text + " (LDAP)";
                }
            }
            else if (isAzureAdUser)
            {
                node.Text = node.Text + " (Azure)";
            }
            else if (isMsAccount)
            {
                node.Text = node.Text + " (Microsoft)";
            }
            else if (!disabled && !isSyncUser)
            {
                // Failures in decryption or in the complexity check are swallowed, so the node
                // still gets its other markers.
                try
                {
                    var passWord = "";
                    // The stored password is decrypted with Data.DecryptTripleDES from the user ID
                    // text and bufferRaw; an empty buffer counts as a blank password.
                    if (pwdDetails.bufferRaw.Length > 0)
                    {
                        passWord = Data.DecryptTripleDES(ID.ToString(), pwdDetails.bufferRaw);
                    }

                    if (passWord.Length == 0)
                    {
                        // Codes with a backslash are Windows-style accounts and get no
                        // blank-password marker. Codes containing both @ and . get a prompt to
                        // check the password and type instead of the blank marker.
                        if (!code.Contains("\\"))
                        {
                            if (code.Contains("@") && code.Contains("."))
                            {
                                node.BackColor = System.Drawing.Color.PeachPuff;
                                node.ForeColor = System.Drawing.Color.Black;
                                node.Text = node.Text + " (Check password and type)";
                            }
                            else
                            {
                                node.BackColor = System.Drawing.Color.PeachPuff;
                                node.ForeColor = System.Drawing.Color.Black;
                                node.Text = node.Text + " 🔓(Password is blank)";
                            }
                        }
                    }
                    else
                    {
                        // A non-blank password that Data.PasswordIsComplex rejects gets a pale
                        // yellow background and a weak-password marker.
                        if (Data.PasswordIsComplex(passWord) == false)
                        {
                            node.BackColor = System.Drawing.Color.LightGoldenrodYellow;
                            node.ForeColor = System.Drawing.Color.Black;
                            node.Text = node.Text + " 🔓(Password is weak)";
                        }
                    }
                }
                catch
                {
                }
            }

            // An admin LDAP user U0001 with description Sales, uid 1234 and a non-empty twoFABuf
            // reads U0001 - Sales (LDAP:1234) followed by the 2FA marker, in blue.
            if (twoFABuf.Length > 0)
            {
                node.Text = node.Text + " 🔒(2FA)";
            }

            // Requiring a year above 1000 skips the default DateTime, so a user never given an
            // expiry shows no date. An expiry at or before now marks the node Expired in dark red;
            // a later one appends the date.
            if (dateExpires.Year > 1000)
            {
                if (dateExpires.CompareTo(DateTime.Now) <= 0)
                {
                    node.Text = node.Text + " 🔚(Expired)";
                    node.ForeColor = System.Drawing.Color.DarkRed;
                }
                else
                {
                    node.Text = node.Text + " <=(" + Strings.FormatObject(dateExpires) + ")";
                }
            }

            // The image key is decided again here: codes with a backslash show UserWindows, sync
            // users show UserAdd, and all others show User.
            if (code.Contains("\\"))
            {
                node.ImageKey = "UserWindows";
            }
            else if (isSyncUser)
            {
                node.ImageKey = "UserAdd";
            }
            else
            {
                node.ImageKey = "User";
            }

            if (disabled)
            {
                node.BackColor = System.Drawing.Color.White;
                node.ForeColor = System.Drawing.Color.DarkGray;
            }

            // Checked last so an invalid CRC overrides every earlier colour: black on light coral
            // for disabled users, white on dark red otherwise.
            if (!crcIsValid)
            {
                node.Text += " (Invalid CRC)";
                if (disabled)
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

            // Storing the item in Tag lets the user be recovered from the node.
            node.Tag = this;
        }
        catch (Exception ex)
        {
            Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
        }
    }

    /// <summary>
    /// Packs a positive value as ten zero-padded digits after 00 in the last GUID group, so 42
    /// gives 00000000-0000-0000-0000-000000000042. Zero or a negative value gives Guid.Empty, and
    /// every positive int fits in ten digits.
    /// </summary>
    public Guid LdapUidNumberAsGuidGet(int value)
    {
        var xreturn = Guid.Empty;

        if (value > 0)
        {
            xreturn = Guid.Parse(string.Format("00000000-0000-0000-0000-00{0:0000000000}", value));
        }

        return xreturn;
    }
}
