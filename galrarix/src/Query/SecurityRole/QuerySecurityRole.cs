/*
 * Defines security roles and the users and groups each role is restricted to, identified by GUID.
 * A role item is keyed by an optional group plus a code and owns a Security block holding those
 * restrictions. The role list stores, finds and serializes role items, and copies are made by
 * writing XML and reading it back. Cache keeps bracketed match strings that CodePathActive
 * searches to decide whether a product, table or field is covered, together with a role list and
 * timing values. UserSession holds a sync time, an active flag and a list of group GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using galrarix.Library;
using System.Reflection;
using Newtonsoft.Json;

namespace galrarix.Query.SecurityRole
{
    #region SecurityRole
    [System.Serializable()]
    [XmlType(Namespace = "Query.Security", TypeName = "RoleSecurityRestrictItem")]
    public class SecurityRestrictItem
    {
        public enum Category
        {
            User,
            Group
        }

        public Guid ID;
        public Category category;

        public SecurityRestrictItem() { }
        public SecurityRestrictItem(Category category, Guid ID)
        {
            this.category = category;
            this.ID = ID;
        }
    }

    [System.Serializable()]
    [XmlType(Namespace = "Query.Security", TypeName = "RoleSecurity")]
    public class Security
    {
        [XmlAttribute]
        public bool ownerLocked = false;

        [XmlAttribute]
        public bool adminExclude = false;

        [XmlAttribute]
        public bool applyBasedOnFilter = false;

        [XmlAttribute]
        public bool isDefault = false;

        [XmlAttribute]
        public string userName = "";
        [XmlAttribute]
        public string userToken = "";

        /// <summary>
        /// Each construction draws a new GUID. When read from XML the stored attribute replaces it,
        /// but a missing attribute leaves the fresh one. SerializeStringRead on an empty buffer
        /// also returns an object with a new ID.
        /// </summary>
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        public string userDisplayList = "";
        public string groupDisplayList = "";

        [XmlElement("RestrictItem")]
        public List<SecurityRestrictItem> restrictItems = new List<SecurityRestrictItem>();

        public Security() { }

        public string SerializeStringWrite()
        {
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                // Rethrows with type and method name prefixed; only the original message text is
                // carried over.
                throw new Exception(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + e.Message);
            }
        }
        public Security SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new Security();
            else
                return (Security)Serialize.XmlStringRead(buffer, this.GetType());
        }

        public Security Clone()
        {
            // The round trip keeps ID because it is serialized, so the copy and the original share
            // one ID.
            return SerializeStringRead(SerializeStringWrite());
        }

        public override string ToString()
        {
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Security", TypeName = "RoleItem")]
    public class Item : IComparable<Item>
    {
        [XmlAttribute("group")]
        public string group = "";
        [XmlAttribute("code")]
        public string code = "";
        public string orginalCodeUnique = "";

        [XmlAttribute("category")]
        public string category = "";

        [XmlAttribute("enabled")]
        public bool enabled = true;

        [XmlAttribute("description")]
        public string description = "";

        [XmlIgnore]
        public string codeUnique
        {
            get
            {
                // Example: group "Admin" and code "Full" give "Admin.Full"; an empty group gives
                // "Full".
                return this.group.Length == 0 ? this.code : this.group + "." + this.code;
            }
        }
        [XmlIgnore]
        public string codeUniqueRef
        {
            get
            {
                return "#[" + this.codeUnique + "]";
            }
        }

        /// <summary>
        /// Splits at the first dot; no dot or a leading dot gives an empty group.
        /// </summary>
        public string GetGroup(string uniqueCode)
        {
            int position = uniqueCode.IndexOf(".");
            if (position <= 0)
                return "";
            else
                return Strings.MidZ(uniqueCode, 0, position);
        }
        /// <summary>
        /// No dot, or a dot in first place, returns the whole input; otherwise the text after the
        /// first dot.
        /// </summary>
        public string GetCode(string uniqueCode)
        {
            int position = uniqueCode.IndexOf(".");
            if (position <= 0)
                return uniqueCode;
            else
                return Strings.MidZ(uniqueCode, position + 1, 1000);
        }

        public string author = "";

        public string modifiedBy = "";
        public string comments = "";

        public string mapping = "";
        public string codePaths = "";

        public galrarix.Schema.Version version = new galrarix.Schema.Version();

        /// <summary>
        /// Each new role gets its own Security instance, so changing one role's restrictions does
        /// not touch another's unless both are given the same instance.
        /// </summary>
        public Security security = new Security();

        public string procControl = "";
        [XmlIgnore]
        public bool isValid = true;

        public Item() { }

        public int CompareTo(Item other)
        {
            // The group is padded and cut to a 15-character column so roles sort by group first,
            // then code, with culture-aware comparison.
            string left = Strings.MidZ((this.group + "                     "), 0, 15) + "." + this.code;
            string right = Strings.MidZ((other.group + "                     "), 0, 15) + "." + other.code;
            return left.CompareTo(right);
        }

        public string SerializeStringWrite()
        {
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                throw new Exception(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + e.Message);
            }
        }
        public Item SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new Item();
            else
                return (Item)Serialize.XmlStringRead(buffer, this.GetType());
        }

        public Item Clone()
        {
            return SerializeStringRead(SerializeStringWrite());
        }

        public override string ToString()
        {
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Security", TypeName = "RoleList")]
    public class List
    {
        /// <summary>
        /// A plain public field, so it is serialized along with the list.
        /// </summary>
        public bool hasDefaults = false;

        [JsonIgnore]
        [XmlIgnore]
        public Item this[int index]
        {

            get
            {
                return this.items[index];
            }

            set
            {
                this.items[index] = value;
            }
        }


        public List<Item> items = new List<Item>();

        public List() { }
        public void Add(Item item)
        {
            items.Add(item);
        }
        public void Remove(Item item)
        {
            items.Remove(item);
        }
        /// <summary>
        /// Both parts must match, ignoring case. If forward enumeration throws, a backward index
        /// search is tried, and a second failure returns null, the same as no match.
        /// </summary>
        public Item Find(string group, string code)
        {
            try
            {
                foreach (Item each in items)
                {
                    if (!each.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                        continue;
                    else if (!each.group.Equals(group, StringComparison.OrdinalIgnoreCase))
                        continue;
                    else
                        return each;
                }
            }
            catch
            {
                try
                {
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        Item each = items[i];
                        if (!each.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                            continue;
                        else if (!each.group.Equals(group, StringComparison.OrdinalIgnoreCase))
                            continue;
                        else
                            return each;
                    }
                }
                catch
                {
                }
            }
            return null;
        }
        /// <summary>
        /// Same search against the joined codeUnique, ignoring case.
        /// </summary>
        public Item Find(string uniqueCode)
        {
            try
            {
                foreach (Item each in items)
                {
                    if (!each.codeUnique.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
                        continue;

                    else
                        return each;
                }
            }
            catch
            {
                try
                {
                    for (int i = items.Count -1 ; i >= 0 ; i-- )
                    {
                        Item each = items[i];
                        if (!each.codeUnique.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
                            continue;
                        else
                            return each;
                    }

                }
                catch
                {
                }
            }
            return null;          
        }
        public void ClearProcess()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].procControl = "";
            }
        }

        public List SerializeFileRead(string filename)
        {
            // http and https addresses are fetched through XmlDocument; other values are file
            // paths. A new list is returned.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer);
            }

            return (List)Serialize.XmlFileRead(filename, this.GetType());
        }
        public List SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty list rather than a parse error.
            if (buffer.Length == 0)
                return new List();
            else
                return (List)Serialize.XmlStringRead(buffer, this.GetType());
        }
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }

        public List Clone()
        {
            return SerializeStringRead(SerializeStringWrite());
        }
    }

    [System.Serializable()]
    [XmlType(Namespace = "Query.Security", TypeName = "RoleCache")]
    public class Cache
    {
        public bool active = false;

        /// <summary>
        /// Plain substring search, so productCode "P1" is active only if "[P1]" appears in
        /// matchProductList. The brackets keep "P1" from matching inside "[P10]".
        /// </summary>
        public bool CodePathActive(string productCode)
        {
            return matchProductList.Contains("[" + productCode + "]");
        }
        public bool CodePathActive(string productCode, string tableCode)
        {
            // Also requires "[P1,T1," in matchCodePathList, so any field entry under that product
            // and table, such as "[P1,T1,F1]", satisfies it. The trailing comma stops "T1" from
            // matching "T10".
            return (matchProductList.Contains("[" + productCode + "]") && matchCodePathList.Contains("[" + productCode + "," + tableCode + ","));
        }
        public bool CodePathActive(string productCode, string tableCode, string fieldCode)
        {
            // Needs the exact entry "[P1,T1,F1]" as well as the product entry.
            return (matchProductList.Contains("[" + productCode + "]") && matchCodePathList.Contains("[" + productCode + "," + tableCode + "," + fieldCode + "]"));
        }

        public string matchProductList = "";
        public string matchProductSuperList = "";
        public string matchCodePathList = "";
        public string matchUserGroupList = "";

        public List list = new List();
        public DateTime _cacheLastModifiedUtc = DateTime.Now;
        public DateTime _cacheExpiresAt = DateTime.Now;
        public int _cacheCheckCount = -1;
        public int _cacheCheckSecondsShort = 60;
        public int _cacheCheckSecondsMed = 120;
        public int _cacheCheckSecondsLong = 180;
    }

    [System.Serializable()]
    [XmlType(Namespace = "Query.Security", TypeName = "RoleUserSession")]
    public class UserSession
    {
        public DateTime syncDateTime;
        public bool active = false;
        public List<System.Guid> winGroupIdList = new List<System.Guid>();
    }
    #endregion

}
