/*
 * Data shapes for the licence system update exchange. They cover request and validation records
 * with string flags, and a LicenseSystemUpdate tree holding API settings, site, vendor, dates and
 * user counts. LicenseSystemUpdateResponse wraps one update with error and message text and can
 * take over the API block of another update. Like LicenseSystemUpdate, it renders itself as
 * indented JSON with Newtonsoft. AutoRenewal weighs a per-licence override against the API
 * default.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Types.Product;

namespace galrarix.Schema.Product
{
    /// <summary>
    /// Validation result for a key. Flags such as Locked are strings, and every string field starts
    /// empty, so none is null after construction.
    /// </summary>
    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateKeyValidtionJSON")]
    public class LicenseSystemUpdateKeyValidtionJSON
    {
        public int MaxUserLimit = 0;
        public string VendorCode;
        public string SiteCode;
        public string Locked;
        public string Reason;
        public string Message;

        public LicenseSystemUpdateKeyValidtionJSON()
        {
            VendorCode = "";
            SiteCode = "";
            Locked = "";
            Reason = "";
            Message = "";
       }
    }

    /// <summary>
    /// Site-level counterpart that also reports AllowRenewal as a string. All its fields start
    /// empty.
    /// </summary>
    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateSiteValidtionJSON")]
    public class LicenseSystemUpdateSiteValidtionJSON
    {
        public string VendorCode;
        public string SiteCode;
        public string Locked;
        public string AllowRenewal;
        public string Reason;
        public string Message;

        public LicenseSystemUpdateSiteValidtionJSON()
        {
            VendorCode = "";
            SiteCode = "";
            Locked = "";
            AllowRenewal = "";
            Reason = "";
            Message = "";
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateVendorValidtionJSON")]
    public class LicenseSystemUpdateVendorValidtionJSON
    {
        public string VendorCode;
        public string Locked;
        public string AllowAutoRenewal;
        public string Reason;
        public string Message;

        /// <summary>
        /// Unlike the key and site records, this one starts with Locked and AllowAutoRenewal set to
        /// N rather than empty.
        /// </summary>
        public LicenseSystemUpdateVendorValidtionJSON()
        {
            VendorCode = "";
            Locked = "N";  // default no lock
            AllowAutoRenewal = "N";
            Reason = "";
            Message = "";
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateRequestJSON")]
    public class LicenseSystemUpdateRequestJSON
    {
        public string VendorCode;
        public string VendorName;
        public int MaxDays;
        public int MaxDaysDemo;
        public string Locked;
        public string AllowAutoRenewal;
        public string AllowStartDate;
        public string RequireVendorSiteCode;
        public string FeaturesKeyDefault;

        /// <summary>
        /// Request defaults: both day limits are 0 and every string is empty, so no field of a
        /// fresh request is null.
        /// </summary>
        public LicenseSystemUpdateRequestJSON()
        {
            VendorCode = "";
            VendorName = "";
            MaxDays = 0;
            MaxDaysDemo = 0;
            Locked = "";
            AllowAutoRenewal = ""; 
            AllowStartDate = "";
            RequireVendorSiteCode = "";
            FeaturesKeyDefault = "";
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateResponse")]
    public class LicenseSystemUpdateResponse
    {
        public string errorMessage = "";
        public string message = "";
        /// <summary>
        /// Created up front so SetApiDetails can write into license.api without a null check.
        /// </summary>
        public LicenseSystemUpdate license = new LicenseSystemUpdate();


        /// <summary>
        /// Copies the API settings of licUpdate field by field into this response's own license.api
        /// and leaves the rest of license untouched. isDelete is not among the copied fields, so it
        /// keeps its current value. licUpdate and licUpdate.api must be non-null.
        /// </summary>
        public void SetApiDetails(LicenseSystemUpdate licUpdate)
        {
            license.api.key = licUpdate.api.key;
            license.api.maxDays = licUpdate.api.maxDays;
            license.api.maxDaysDemo = licUpdate.api.maxDaysDemo;
            license.api.vendorCode = licUpdate.api.vendorCode;
            license.api.vendorName = licUpdate.api.vendorName;
            license.api.isTest = licUpdate.api.isTest;
            license.api.requireVendorSiteCode = licUpdate.api.requireVendorSiteCode;
            license.api.featuresKeyDefault = licUpdate.api.featuresKeyDefault;
            license.api.allowAutoRenewal = licUpdate.api.allowAutoRenewal;
            license.api.allowStartDate = licUpdate.api.allowStartDate;
            license.api.isLocked = licUpdate.api.isLocked;
        }

        /// <summary>
        /// Serializes the whole response, nested license included, as indented JSON.
        /// </summary>
        public string JsonGet()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateUser")]
    public class LicenseSystemUpdateUser
    {
        public int userCount = 0;
        public string userNamedList = "";
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateVendor")]
    public class LicenseSystemUpdateVendor
    {
        public string code = "";
        public string name = "";
        public string contact = "";
        public string email = "";
        public string siteCode = "";
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateSite")]
    public class LicenseSystemUpdateSite
    {
        public string code = "";
        public string name = "";
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdateApi")]
    public class LicenseSystemUpdateApi
    {
        public string key = "";
        public int maxDays = 0;
        public int maxDaysDemo = 0;
        public string vendorCode = "";
        public string vendorName = "";
        public bool isLocked = false;
        public bool isTest = false;
        public bool isDelete = false;
        /// <summary>
        /// requireVendorSiteCode defaults to true. The lock, test, delete and renewal flags default
        /// to false.
        /// </summary>
        public bool requireVendorSiteCode = true;
        public string featuresKeyDefault = "";
        public bool allowAutoRenewal = false;
        public bool allowStartDate = false;
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="LicenseSystemUpdate")]
    public class LicenseSystemUpdate
    {
        public LicenseSystemUpdateApi api = new LicenseSystemUpdateApi();
        public LicenseSystemUpdateSite site = new LicenseSystemUpdateSite();
        public LicenseSystemUpdateVendor vendor = new LicenseSystemUpdateVendor();
        public string featureKey = "";
        /// <summary>
        /// These have no initializer, so both dates stay at DateTime.MinValue until assigned.
        /// </summary>
        public DateTime startDate;
        public DateTime expiryDate;
        public string referenceCode = "";
        public bool isDemo = false;
        public bool scheduler = false;
        public string autoRenewalOverride = "DEFAULT";
        /// <summary>
        /// An override that is null, empty or DEFAULT in any letter case, such as default, returns
        /// api.allowAutoRenewal. Any other value, such as Y, goes to Data.IsYes, and its answer is
        /// used without regard to the API setting.
        /// </summary>
        public bool AutoRenewal()
        {
            if (autoRenewalOverride == null || autoRenewalOverride.Length == 0 || autoRenewalOverride.Equals("DEFAULT", StringComparison.OrdinalIgnoreCase)) return api.allowAutoRenewal;
            return galrarix.Library.Data.IsYes(autoRenewalOverride);
        }
        public string licenseType = "";
        public string licenseKey = "";
        /// <summary>
        /// full and web keep separate user counts and named lists, and each starts at zero users.
        /// </summary>
        public LicenseSystemUpdateUser full = new LicenseSystemUpdateUser();
        public LicenseSystemUpdateUser web = new LicenseSystemUpdateUser();
        public string other = "";

        /// <summary>
        /// Gives the same indented Newtonsoft output as the response's JsonGet, but for the update
        /// alone.
        /// </summary>
        public string JsonGet()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }



}
