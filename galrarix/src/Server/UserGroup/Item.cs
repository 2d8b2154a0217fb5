/*
 * Represents one user group with its quotas, a fixed-width permission string and a checksum, and
 * converts it into a transfer type, tree view nodes and XML clones. Permissions live in
 * appPermissionsRaw, one '0' or '1' character per 1-based category. Every permission getter and
 * setter first repairs that string, so an empty or space-containing value is normalised before it
 * is indexed. The four quota fields are packed into a small tag buffer by WinGroupRawBufBuild for
 * storage and unpacked by WinGroupRawBufParse. CrcIsValid compares the stored crc with
 * CrcCalculate, and skips that check when App.crcCheck is false.
 */
using galrarix.Debug;
using galrarix.Library;
using galrarix.Connection;
using galrarix.Server.UserLog;
using galrarix.Types.Product;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace galrarix.Server.UserGroup
{
    [Serializable]
    [XmlType("UserGroupItem", Namespace = "Server.UserGroup")]
    public class Item : IComparable<Item>
    {
        /// <summary>
        /// Each new instance gets a fresh identifier; database loads, Clone and TransferReverse
        /// overwrite it when needed.
        /// </summary>
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        /// <summary>
        /// Not serialized; the constructors and Clone set it explicitly.
        /// </summary>
        [XmlIgnore]
        internal Core _core = null;
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public Category category=Category.Normal;
        public string description = "";
        public string email = "";
        public string windowsGroup = "";
        public int    quotaSubQueryMaxNum = 0;
        public int    quotaSubQueryMaxSec = 0;
        public int    quotaQueryMaxRows = 0;
        public int    quotaQueryMaxSec = 0;
        public DateTime lastModified;
        /// <summary>
        /// One character per permission category at position category minus 1; defaults are 120
        /// characters, the first 90 '1' and the last 30 '0'.
        /// </summary>
        public string appPermissionsRaw = "";
        /// <summary>
        /// Excluded from the XML form of this type; Transfer and TransferReverse carry it instead.
        /// </summary>
        [XmlIgnore]
        public bool disabled = false;
        /// <summary>
        /// Checksum over the fields combined in CrcCalculate; recomputed on every full database
        /// write and on Clone.
        /// </summary>
        public string crc = "";

        /// <summary>
        /// Null until the list's GetFullDetails or a caller assigns it; Clone only touches it when
        /// it is set.
        /// </summary>
        public ProductSettings.List productSettings = null;
            
        /// <summary>
        /// True when any of the four quota limits is positive; zero or negative means that limit is
        /// not in use.
        /// </summary>
        public bool QuotaActive() { return (quotaQueryMaxRows > 0 || quotaQueryMaxSec > 0 || quotaSubQueryMaxNum > 0 || quotaSubQueryMaxSec > 0); }

        /// <summary>
        /// Packs only the positive quotas into tagged text, e.g. quotaQueryMaxRows=500 and
        /// quotaSubQueryMaxSec=30 give
        /// &lt;ATTR&gt;&lt;QMR&gt;500&lt;/QMR&gt;&lt;SMS&gt;30&lt;/SMS&gt;&lt;/ATTR&gt;; with no
        /// active quota the result is empty. The list stores this text in the WindowsGroup column.
        /// </summary>
        public string WinGroupRawBufBuild()
        {
            if (QuotaActive())
            {
                string buf = "<ATTR>";
                if (quotaQueryMaxRows > 0) { buf += "<QMR>" + quotaQueryMaxRows.ToString() + "</QMR>"; }
                if (quotaQueryMaxSec > 0) { buf += "<QMS>" + quotaQueryMaxSec.ToString() + "</QMS>"; }
                if (quotaSubQueryMaxNum > 0) { buf += "<SMN>" + quotaSubQueryMaxNum.ToString() + "</SMN>"; }
                if (quotaSubQueryMaxSec > 0) { buf += "<SMS>" + quotaSubQueryMaxSec.ToString() + "</SMS>"; }
                buf += "</ATTR>";
                return buf;
            }
            return "";
        }

        /// <summary>
        /// Reverse of WinGroupRawBufBuild: null, empty or text without &lt;ATTR&gt; leaves all
        /// quotas unchanged, and a missing tag leaves that one quota at its current value instead
        /// of resetting it to zero.
        /// </summary>
        public void WinGroupRawBufParse(string buf)
        {
            if (buf == null || buf.Length == 0 || buf.Contains("<ATTR>") == false) { return; }
            string val;
            string attr;

            if (buf.Contains("<QMR>"))
            {
                if (Strings.FindBlock("<QMR>", "</QMR>", ref buf, out attr, out val)) { quotaQueryMaxRows = Data.ValInt(val); }
            }
            if (buf.Contains("<QMS>"))
            {
                if (Strings.FindBlock("<QMS>", "</QMS>", ref buf, out attr, out val)) { quotaQueryMaxSec = Data.ValInt(val); }
            }
            if (buf.Contains("<SMN>"))
            {
                if (Strings.FindBlock("<SMN>", "</SMN>", ref buf, out attr, out val)) { quotaSubQueryMaxNum = Data.ValInt(val); }
            }
            if (buf.Contains("<SMS>"))
            {
                if (Strings.FindBlock("<SMS>", "</SMS>", ref buf, out attr, out val)) { quotaSubQueryMaxSec = Data.ValInt(val); }
            }
        }

        /// <summary>
        /// Leaves lastModified at its default and appPermissionsRaw empty; the permission accessors
        /// fill defaults on first use.
        /// </summary>
        public Item()
        {
        }

        /// <summary>
        /// Sets the modification time and fills the default permission string, because
        /// appPermissionsRaw starts empty.
        /// </summary>
        public Item(Core core)
        {
            _core = core;
            lastModified = DateTime.UtcNow;
            _AppPermissionCreateDefaults();
        }

        public Item(Core core, Category category, string code, string description)
        {
            _core = core;
            this.code = code;
            this.description = description;
            // A null description becomes empty, so later Length checks and concatenations do not
            // throw.
            if (this.description == null) { this.description = ""; }
            this.category = category;
            lastModified = DateTime.UtcNow;
            _AppPermissionCreateDefaults();
        }

        public bool CrcIsValid()
        {
            // When checking is switched off globally, every group counts as valid.
            if (App.crcCheck == false) { return true; }

            if (crc.Equals(CrcCalculate())) { return true; }
            return false;
        }
        /// <summary>
        /// Hashes ID, code, permissions, email and windowsGroup joined together; description,
        /// category, quotas and lastModified are not covered, so changing them keeps the checksum
        /// valid.
        /// </summary>
        public string CrcCalculate()
        {
            return Data.HashSHA1(ID.ToString() + code + appPermissionsRaw + email + windowsGroup);
        }

        /// <summary>
        /// Sets or clears one permission and returns the value written; the three setter overloads
        /// differ only in how the category is given.
        /// </summary>
        public bool AppPermissions(AppPermissionsCat category, bool setValue)
        {
            _AppPermissionRepairIfRequired();
            // Categories are 1-based: category 5 writes index 4. A category of 0, or one beyond
            // the string length, throws.
            int pos = ((int)category) - 1;
            StringBuilder sb = new StringBuilder(appPermissionsRaw);
            if (setValue) { sb[pos] = '1'; } else { sb[pos] = '0'; }
            appPermissionsRaw = sb.ToString();
            return setValue;
        }

        public bool AppPermissions(PermissionsCat category, bool setValue)
        {
            _AppPermissionRepairIfRequired();
            int pos = ((int)category) - 1;
            StringBuilder sb = new StringBuilder(appPermissionsRaw);
            if (setValue) { sb[pos] = '1'; } else { sb[pos] = '0'; }
            appPermissionsRaw = sb.ToString();
            return setValue;
        }

        public bool AppPermissions(int category, bool setValue)
        {
            // Same index rule as the enum overloads; computing the position before the repair does
            // not change the result.
            int pos = category - 1;
            _AppPermissionRepairIfRequired();
            StringBuilder sb = new StringBuilder(appPermissionsRaw);
            if (setValue) { sb[pos] = '1'; } else { sb[pos] = '0'; }
            appPermissionsRaw = sb.ToString();
            return setValue;
        }

        /// <summary>
        /// Reads one permission: true only when the character at category minus 1 is '1'; the same
        /// range rule as the setters applies.
        /// </summary>
        public bool AppPermissions(AppPermissionsCat category)
        {
            _AppPermissionRepairIfRequired();
            if (appPermissionsRaw.Substring((((int)category) - 1), 1).Equals("1")) { return true; }
            return false;
        }

        public bool AppPermissions(PermissionsCat category)
        {
            _AppPermissionRepairIfRequired();
            if (appPermissionsRaw.Substring((((int)category) - 1), 1).Equals("1")) { return true; }
            return false;
        }

        public bool AppPermissions(int category)
        {
            _AppPermissionRepairIfRequired();
            if (appPermissionsRaw.Substring((category - 1), 1).Equals("1")) { return true; }
            return false;
        }

        /// <summary>
        /// Fills defaults only when the string is empty; a non-empty string of any length is kept,
        /// and only its spaces are replaced, with '1' in the first 90 positions and '0' after that.
        /// For example "1 0" becomes "110". Any error during the repair is swallowed and leaves the
        /// string unchanged.
        /// </summary>
        public void _AppPermissionRepairIfRequired()
        {
            if (appPermissionsRaw.Length == 0)
            {
                _AppPermissionCreateDefaults();
                return;
            }
            if (appPermissionsRaw.Contains(" "))
            {
                try
                {
                    StringBuilder sb = new StringBuilder(appPermissionsRaw);
                    // The bound matches the default width, so spaces beyond position 120 are never
                    // repaired.
                    for (int i = 0; i < 120; i++)
                    {
                        bool repair = false;
                        if (i < appPermissionsRaw.Length)
                        {
                            if (appPermissionsRaw.Substring(i, 1) == " ") { repair = true; }
                        }
                        if (repair)
                        {
                            if (i < 90) { sb[i] = '1'; }
                            else { sb[i] = '0'; }
                        }
                    }
                    appPermissionsRaw = sb.ToString();
                }
                catch { }
            }
        }

        /// <summary>
        /// Rebuilds the string unless it is already exactly 120 characters, so any other length is
        /// replaced wholesale by 90 '1' followed by 30 '0'.
        /// </summary>
        public void _AppPermissionCreateDefaults()
        {
            if (appPermissionsRaw.Length == 120) { return; }
            appPermissionsRaw = "";
            for (int i = 0; i < 120; i++)
            {
                if (i < 90) { appPermissionsRaw += "1"; }
                else { appPermissionsRaw += "0"; }
            }
        }

        /// <summary>
        /// Orders groups by lowercased code, so "Admin" and "admin" compare equal; a null other or
        /// a null code throws.
        /// </summary>
        public int CompareTo(Item other)
        {
            return code.ToLower().CompareTo(other.code.ToLower());
        }

        /// <summary>
        /// Shows the group in a tree: disabled in dark gray, Default-category in blue, others
        /// black. An invalid checksum appends a marker and overrides the colors with a red
        /// background. The node's Tag holds the item itself.
        /// </summary>
        public void TreeNodeSet(TreeNode node)
        {
            try
            {
                node.BackColor = Color.White;
                if (disabled) { node.ForeColor = Color.DarkGray; }
                else if (category == Category.Default) { node.ForeColor = Color.Blue; }
                else { node.ForeColor = Color.Black; }
                if ((description != null) && (description.Length > 0))
                {
                    node.Text = code + " / " + description;
                }
                else
                {
                    node.Text = code;
                }
                if (CrcIsValid() == false)
                {
                    node.Text += "(Invalid CRC)";
                    if (disabled)
                    {
                        node.BackColor = Color.LightCoral;
                        node.ForeColor = Color.Black;
                    }
                    else
                    {
                        node.BackColor = Color.DarkRed;
                        node.ForeColor = Color.White;
                    }
                }
                node.ImageKey = "UserGroup";
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = this;
            }
            catch (Exception e)
            {
                // Failures are reported through Log.ShowError rather than thrown, so the node may
                // be left partly updated.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
        /// <summary>
        /// Same coloring as the other overload, but Default groups show as &lt;code&gt;, and the
        /// Tag holds a new DetailsEdit built from core, this group and localization instead of the
        /// item.
        /// </summary>
        public void TreeNodeSet(TreeNode node, Core core, Localization localization)
        {
            try
            {
                node.BackColor = Color.White;
                if (disabled) { node.ForeColor = Color.DarkGray; }
                else if (category == Category.Default) { node.ForeColor = Color.Blue; }
                else { node.ForeColor = Color.Black; }
                string val = this.code;
                if (category == Category.Default) { val = "<" + code + ">"; }
                if ((description != null) && (description.Length > 0))
                {
                    node.Text = val + " / " + description;
                }
                else
                {
                    node.Text = val;
                }
                if (CrcIsValid() == false)
                {
                    node.Text += " (Invalid CRC)";
                    if (disabled)
                    {
                        node.BackColor = Color.LightCoral;
                        node.ForeColor = Color.Black;
                    }
                    else
                    {
                        node.BackColor = Color.DarkRed;
                        node.ForeColor = Color.White;
                    }
                }
                node.ImageKey = "UserGroup";
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = new DetailsEdit(core, this, localization);
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Copies the group into the transfer type. Permissions are repaired first so the copy gets
        /// a normalised string, and crcIsValid holds the result of CrcIsValid at the time of the
        /// copy.
        /// </summary>
        public galrarix.Types.UserGroup.Item Transfer()
        {
            galrarix.Types.UserGroup.Item t = new galrarix.Types.UserGroup.Item(ID, code, description, disabled);
            if (t.description == null) { t.description = ""; }
            t.email = email;
            t.windowsGroup = windowsGroup;
            t.quotaSubQueryMaxNum = quotaSubQueryMaxNum;
            t.quotaSubQueryMaxSec = quotaSubQueryMaxSec;
            t.quotaQueryMaxRows = quotaQueryMaxRows;
            t.quotaQueryMaxSec = quotaQueryMaxSec;
            _AppPermissionRepairIfRequired();
            t.appPermissionsRaw = appPermissionsRaw;
            t.crc = crc;
            t.crcIsValid  = CrcIsValid();
            return t;
        }
        /// <summary>
        /// Copies back from the transfer type; crc is taken as sent, not recomputed, so it changes
        /// only when the list writes the group and _ParametersSet recalculates it.
        /// </summary>
        public void TransferReverse(galrarix.Types.UserGroup.Item gi)
        {
            ID = gi.ID;
            code = gi.code;
            description = gi.description;
            if (gi.description == null) { description = ""; }
            disabled = gi.disabled;
            email = gi.email;
            windowsGroup = gi.windowsGroup;
            quotaSubQueryMaxNum = gi.quotaSubQueryMaxNum;
            quotaSubQueryMaxSec = gi.quotaSubQueryMaxSec;
            quotaQueryMaxRows = gi.quotaQueryMaxRows;
            quotaQueryMaxSec = gi.quotaQueryMaxSec;
            appPermissionsRaw = gi.appPermissionsRaw;
            _AppPermissionRepairIfRequired();
            crc = gi.crc;
        }

        /// <summary>
        /// Deep-copies through an XML round trip. With newID the copy gets a fresh ID. Its product
        /// settings are then re-parented to the copy's ID, each is given a new ID, and each
        /// checksum is recomputed over its serialized property. _core is set again on the copy and
        /// its crc recalculated, so a new ID still yields a valid checksum.
        /// </summary>
        public Item Clone(bool newID)
        {
            Item o = (Item)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType());

            if (newID) { o.ID = Guid.NewGuid(); }
            if (productSettings != null)
            {
                o.productSettings._core = _core;
                // seq follows the position of psItem, so the indexer reads the same entry of the
                // copied list.
                int seq = 0;
                foreach (ProductSettings.Item psItem in o.productSettings.items)
                {
                    string pwTemp = psItem.password;
                    psItem.parentID = o.ID;
                    psItem.ID = Guid.NewGuid();
                    psItem.processStatus = o.productSettings[seq].processStatus;
                    psItem.password = pwTemp;
                    string rawBuf = Serialize.XmlStringWrite(psItem.property);
                    psItem.crc = psItem.CrcCalculate(rawBuf);
                    seq += 1;
                }
            }
            o._core = _core;
            o.crc = o.CrcCalculate();
            return o;
        }
    }
}
