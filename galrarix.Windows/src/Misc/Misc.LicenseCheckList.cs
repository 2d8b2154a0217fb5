/*
 * XML-serializable classes for a license check report. LicenseCheckList is the root: it holds a
 * version, a creation timestamp, three Results sections and a LicenseCheckRecommendList. The
 * recommend list wraps LicenseCheckRecommendItem entries and looks them up by code, ignoring case.
 * Each item records usage, availability and exceeded-by counts, with separate web counterparts,
 * plus an expiry date and a demo/system flag.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using galrarix.Query;
using galrarix.Query.Data;
using galrarix.Windows.UserControls;
using Jint;

namespace galrarix.Windows.Misc
{
    [Serializable, XmlType(Namespace = "Schema.LicenseCheckRecommendItem", TypeName = "LicenseCheckRecommendItem")]
    public class LicenseCheckRecommendItem
    {
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string licenseType = "";
        [XmlAttribute]
        public string licenseCategory = "";
        [XmlAttribute]
        public Guid ID;
        [XmlAttribute]
        public int licenseUsage;
        [XmlAttribute]
        public int licenseUsageWeb;
        [XmlAttribute]
        public int licenseAvailable;
        [XmlAttribute]
        public int licenseAvailableWeb;
        [XmlAttribute]
        public int licenseExceededBy;
        [XmlAttribute]
        public int licenseExceededByWeb;
        [XmlAttribute]
        public bool isDemoOrSystem;
        [XmlAttribute]
        public DateTime expiryDate;
        /// <summary>
        /// Unlike the fields above, this field has no XmlAttribute, so XmlSerializer writes it as a
        /// child element.
        /// </summary>
        public string recommendAction = "";

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to deserialize.
        /// </summary>
        public LicenseCheckRecommendItem()
        {
        }
        /// <summary>
        /// Sets only the identity, category, availability and expiry fields. The usage and exceeded
        /// counts, isDemoOrSystem and recommendAction keep their defaults (0, false and "").
        /// </summary>
        public LicenseCheckRecommendItem(Guid Id, string code, string description, string licenseType, string licenseCategory,
                                        int licenseAvailable, int licenseAvailableWeb,
                                        DateTime expiryDate)
        {
            this.ID = Id;
            this.code = code;
            this.description = description;
            this.licenseAvailable = licenseAvailable;
            this.licenseAvailableWeb = licenseAvailableWeb;
            this.licenseCategory = licenseCategory;
            this.licenseType = licenseType;
            this.expiryDate = expiryDate;
        }
    }

    [Serializable, XmlType(Namespace = "Schema.LicenseCheckRecommendList", TypeName = "LicenseCheckRecommendList")]
    public class LicenseCheckRecommendList
    {
        /// <summary>
        /// XmlElement without a wrapper makes each entry a repeated "items" element directly under
        /// the list's element.
        /// </summary>
        [XmlElement("items")]
        public List<LicenseCheckRecommendItem> items = new List<LicenseCheckRecommendItem>();

        public LicenseCheckRecommendList()
        {
        }

        public void Add(LicenseCheckRecommendItem xitem)
        {
            items.Add(xitem);
        }
        public bool FindCode(string code)
        {
            LicenseCheckRecommendItem xitem;
            return FindCode(code, out xitem);
        }
        /// <summary>
        /// Scans linearly and returns the first match in list order, so with duplicate codes the
        /// earliest wins. For example, "abc" matches an item whose code is "ABC". A null code
        /// matches nothing and yields false with xitem null.
        /// </summary>
        public bool FindCode(string code, out LicenseCheckRecommendItem xitem)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    xitem = item;
                    return true;
                }
            }
            xitem = null;
            return false;
        }
    }

    [Serializable, XmlType(Namespace = "Schema.LicenseCheckList", TypeName = "LicenseCheckList")]
    public class LicenseCheckList
    {
        [XmlAttribute]
        public string version = "1.0";
        [XmlAttribute]
        public DateTime runtime;
        /// <summary>
        /// The Results sections have no XmlAttribute, so they serialize as child elements.
        /// XmlSerializer omits any that are null.
        /// </summary>
        public Results installProducts;
        public LicenseCheckRecommendList recommend = new LicenseCheckRecommendList();
        public Results licenseUsage;
        public Results licenseUsage2;

        public LicenseCheckList()
        {
            // Stamps the local time at construction. On deserialization, the stored runtime
            // attribute overwrites it.
            this.runtime = DateTime.Now;
        }
    }
}
