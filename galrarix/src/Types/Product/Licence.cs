/*
 * Holds a licence record for a product or for a whole site, and decides whether a site licence
 * should stand in for a product's own licence. The constructors copy identity from a product Item,
 * or switch to the fixed site or app IDs, which Data.ValGuid parses from the ignored ID strings.
 * SiteLicenseApply runs ordered checks on both licences and uses FeatureKeyDatamodelListGet to
 * turn the site's feature key into a comma-bounded code list for membership tests. Clone
 * round-trips the record through XML.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Product
{
    [XmlType(Namespace = "Types.Product", TypeName = "ProductLicence")]
    [Serializable()]
    public class Licence
    {
        //not serialized
        [XmlIgnore()] public string siteLicID = "c41c74fb-7cc7-43d4-ab3e-999999999990";
        [XmlIgnore()] public string appLicID = "c41c74fb-7cc7-43d4-ab3e-999999998880";
        [XmlIgnore()] public string systemLicID = "c41c74fb-7cc7-43d4-ab3e-e736b381156b";

        public enum Category
        {
            Named_Users,
            Concurrent_Users,
            Other
        }

        //serialized
        public string companyName = "";
        public string siteCode = "";
        public string key = "";
        public string keyDisplay = "";
        public string featuresKey = "";
        public string vendorCode = "";
        public string vendorName = "";
        public string vendorContact = "";
        public string vendorEmail = "";
        public Category category = Category.Other;
        public string message = "";
        public bool isValid;
        /// <summary>
        /// A new licence counts as expired until isExpired is set to false, while isValid starts
        /// out false.
        /// </summary>
        public bool isExpired = true;
        public bool isStartDateOk = true;
        public DateTime startDate = DateTime.Now;
        public DateTime expiryDate;
        public string licenceType = "";
        public int isDaysLeft;
        public bool isLicenced;
        public Guid productID = Guid.Empty;
        public string productCode = "";
        public int userCount;
        public int userCountWebChannel;
        public string productAttribute3 = "";

        public Licence()
        {
            
        }

        public Licence(Item productItem)
        {
            productID = productItem.ID;
            productCode = productItem.code;
            licenceType = productItem.licence.licenceType;
        }

        /// <summary>
        /// Product fields are copied first. A true siteLicence then overrides them with the site ID
        /// and code SITE; otherwise a true appLicence uses the app ID and code APP. Both cases use
        /// type System, and siteLicence wins if both flags are true.
        /// </summary>
        public Licence(Item productItem, bool siteLicence, bool appLicence)
        {
            productID = productItem.ID;
            productCode = productItem.code;
            licenceType = productItem.licence.licenceType;

            if (siteLicence)
            {
                productID = LicSiteIdGet();
                productCode = "SITE";
                licenceType = "System";
            }
            else if (appLicence)
            {
                productID = LicAppIdGet();
                productCode = "APP";
                licenceType = "System";
            }
        } //Licence

        /// <summary>
        /// Parses the ignored siteLicID string with Data.ValGuid on every call.
        /// </summary>
        public Guid LicSiteIdGet()
        {
            Guid xreturn = galrarix.Library.Data.ValGuid(siteLicID);
            return xreturn;
        } //LicSiteIdGet

        public Guid LicAppIdGet()
        {
            Guid xreturn = galrarix.Library.Data.ValGuid(appLicID);
            return xreturn;
        } //LicAppIdGet

        public Guid LicSystemIdGet()
        {
            Guid xreturn = galrarix.Library.Data.ValGuid(systemLicID);
            return xreturn;
        } //LicSystemIdGet

        //the product is exempt from the site licence if 
        //its attribute3 field contains "[SiteLicExclude]"
        public bool SiteLicenseExclude()
        {
            // Plain substring test, so the marker counts anywhere in productAttribute3 and is
            // case-sensitive.
            if (productAttribute3.Contains("[SiteLicExclude]"))
            {
                return true;
            }
            return false;
        } //SiteLicenseExclude

        /// <summary>
        /// Returns true when the site licence should be used in place of this one. The checks run
        /// in order: a Demo type, a missing, keyless or invalid site licence, an invalid own
        /// licence, or the exclusion marker each give false. A licence with its own key takes the
        /// site licence only when its own has expired and the site one has not.
        /// </summary>
        public bool SiteLicenseApply(Licence siteLicense)
        {
            try
            {
                if (licenceType.Equals("Demo", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                if (siteLicense == null)
                {
                    return false;
                }
                if (siteLicense.key.Length == 0)
                {
                    return false;
                }
                if (!siteLicense.isValid)
                {
                    return false;
                }
                if (!isValid)
                {
                    return false;
                }
                if (SiteLicenseExclude())
                {
                    return false;
                }
                if (key.Length > 0)
                {
                    if (isExpired && !siteLicense.isExpired)
                    {
                        return true;
                    }
                    return false;
                }
                // For a keyless licence, a non-blank site feature key limits which products the
                // site covers; a blank one covers every product.
                if (siteLicense.featuresKey.Trim().Length > 0)
                {
                    try
                    {
                        //product "SYSTEM" is not exempted from the site license
                        if (productCode.Equals("System", StringComparison.OrdinalIgnoreCase) )
                        {
                            return true;
                        }

                        // With comma bookmarks, a site key "A,B" becomes ",A,B,", so a check for
                        // ",A," matches only a whole entry and not a code that merely contains A.
                        var sitekeyProductCodes = FeatureKeyDatamodelListGet(siteLicense.featuresKey, true);
                        var productCodeCheck = this.productCode;
                        // Custom licences are matched under the code CUSTOM instead of their own
                        // product code.
                        if (licenceType.Equals("Custom", StringComparison.OrdinalIgnoreCase))
                        {
                            productCodeCheck = "CUSTOM";
                        }

                        //USES MQSYSDM INSTEAD OF MQ
                        if (productCodeCheck.StartsWith("MQ") && 
                            sitekeyProductCodes.ToLower().Contains(",MQSYSDM,".ToLower()) && 
                            licenceType.Equals("Distributed", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        // Lowercasing both sides makes the membership test case-insensitive; a
                        // product missing from the list is not covered.
                        if (!sitekeyProductCodes.ToLower().Contains("," + productCodeCheck.ToLower() + ","))
                        {
                            return false;
                        }
                    }
                    catch
                    {
                    }
                }
                // Reached when no rule rejected the site licence, including when the inner block
                // threw, since its catch falls through to here.
                return true;
            }
            catch
            {
                // Any exception in the earlier checks also results in the site licence being
                // applied.
                return true;
            }
        } //SiteLicenseApply

        /// <summary>
        /// Reduces a feature key to a comma-separated list of data model codes. Each bracketed
        /// block found by Strings.FindBlock is removed. A block starting with [DM= (in any case)
        /// also appends a comma and the text Strings.MidZ takes from it after the DM= length, with
        /// spaces stripped. At most 999 blocks are handled, and unbracketed text is kept.
        /// </summary>
        public static string FeatureKeyDatamodelListGet(string featureKey, bool addCommaBookmarks)
        {
            //get datamodel table names
            //remove all features that begin with '[' and end with ']', other than 'DM='
            if (featureKey.Contains("[") && featureKey.Contains("]"))
            {
                string Buffer, oldBuffer;
                for (int i = 1; i < 1000; i++)
                {
                    if (galrarix.Library.Strings.FindBlock("[", "]", ref featureKey, out oldBuffer, out Buffer) == false)
                    {
                        break;
                    }
                    else
                    {
                        if (oldBuffer.ToUpper().StartsWith("[DM="))
                        {
                            featureKey = featureKey.Replace(oldBuffer, "").Trim() + "," +
                                         (galrarix.Library.Strings.MidZ(Buffer, "DM=".Length, 1000)).Trim().Replace(" ", "");
                        }
                        else
                        {
                            featureKey = featureKey.Replace(oldBuffer, "").Trim();
                        }
                    }
                }
            }
            //format featureKey before comparison
            featureKey = featureKey.Replace(",,", ",").Replace(" ", "");
            // After the single ,, collapse and the space removal above, "a, b,,c" has become
            // "a,b,c". A key made only of a DM= block starts with a comma after the append, and
            // that leading comma is dropped here.
            if (featureKey.StartsWith(","))
            {
                featureKey = galrarix.Library.Strings.ReplaceFirst(featureKey, ",", "");
            }

            // An empty key, or one made only of commas, yields an empty string even when bookmarks
            // were requested.
            if (featureKey.Replace(",", "").Length == 0)
            {
                return "";
            }

            // Bookmarks wrap the list, so "a,b" is returned as ",a,b," for whole-entry matching.
            if (addCommaBookmarks)
            {
                return ("," + featureKey + ",");
            }
            
            return featureKey;

        } //FeatureKeyDatamodelListGet

        /// <summary>
        /// Copies through an XML string like Product.Item.Clone. The XmlIgnore ID strings are not
        /// written, so the copy keeps their initial values.
        /// </summary>
        public Licence Clone()
        {
            string xbuf;
            xbuf = galrarix.Library.Serialize.XmlStringWrite(this);
            Licence xreturn = (Licence)galrarix.Library.Serialize.XmlStringRead(xbuf, this.GetType());
            return xreturn;
        } //Clone

    }
}
