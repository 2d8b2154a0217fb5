/*
 * Holds one product's licence data and works out, from the key and its bracketed feature tags,
 * whether the product is licensed, valid, expired, limited, renewable or blocked by machine,
 * domain, start-date or version rules. A licence is bound to a product Item through parent, and
 * almost every status property reads parent.licenceType first, so parent must be set before they
 * are read. The key counts as valid only when it equals the hash built by Gen from the licence
 * fields. Values persist as XML or as server settings keyed by _SettingsCode, and Transfer and
 * TransferReverse copy them to and from Types.Product.Licence.
 */
using System;
using System.Xml.Serialization;
using galrarix.Types.Product;

using galrarix.Schema.Product;

namespace galrarix.Schema.Product
{
  /// <summary>
  /// Represents license usage rights for a product.
  /// </summary>

  [Serializable()]
  [XmlType("ProductLicence")]
  public class Licence
  {
    /// <summary>
    /// These fixed identifiers are turned into Guids by the LicXxxIdGet methods. Because they are
    /// XmlIgnore, serialized copies and clones always take the initializer values rather than
    /// stored ones.
    /// </summary>
    [XmlIgnore]
    public string siteLicID = "c41c74fb-7cc7-43d4-ab3e-999999999990";
    [XmlIgnore]
    public string appLicID = "c41c74fb-7cc7-43d4-ab3e-999999998880";
    [XmlIgnore]
    public string systemLicID = "c41c74fb-7cc7-43d4-ab3e-e736b381156b";
    /// <summary>
    /// Load matches stored category text against these member names without regard to case, and Gen
    /// hashes the lowercased name. Renaming a member therefore breaks stored settings and
    /// invalidates existing keys.
    /// </summary>
    public enum Category
    {
      Named_Users,
      Concurrent_Users,
      Other
    }    
    public string companyName = "";
    public string siteCode = "";
    public Licence.Category category = Licence.Category.Other;
    /// <summary>
    /// Stored without separators; keyDisplay adds and removes the dashes.
    /// </summary>
    public string key = "";
    /// <summary>
    /// Holds bracketed tags such as [Server=], [Domain=], [StartDate=], [Version=], [AutoRenew=],
    /// [RCheck] and [CF=], which the status properties look for. The whole text is also hashed by
    /// Gen.
    /// </summary>
    public string featuresKey = "";
    /// <summary>
    /// Only the date part is hashed by Gen ({0:yyyy-MM-dd}), so a change in the time of day does
    /// not affect key validity.
    /// </summary>
    public DateTime expiryDate;
    public int userCount;
    public int userCountWebChannel;
    public string vendorCode = "";
    public string vendorName = "";
    public string vendorContact = "";
    public string vendorEmail = "";
    public Guid productID;
    public string productCode = "";   
    public string productDescription = "";
    public DateTime created = DateTime.Now;
    /// <summary>
    /// Encrypted XML written by IssueSet that records the machine the key was issued on.
    /// </summary>
    public string issue = "";
    
    /// <summary>
    /// Not serialized, so every XML copy or read comes back with a null parent and must be
    /// reattached.
    /// </summary>
    [NonSerialized()]
    [XmlIgnore()]
    public Item parent = null;

    //Design Time
    [XmlIgnore()]
    public bool systemIsLicensed = true;

    /// <summary>
    /// Generates a new instance of the license used for serialization and stream encoding.
    /// </summary>
    public Licence()
    {
    }
    /// <summary>
    /// Generates a new instance of the license with product item details.
    /// </summary>
    /// <param name="productItem">Item of type product</param>
    public Licence(Item productItem)
    {
      // The product's Guid, code and text description become the licence's product identity, which
      // Gen hashes.
      parent = productItem;
      productID = productItem.ID;
      productCode = productItem.code;
      productDescription = productItem.description.getText();
    }
    /// <summary>
    /// Gets the site GUID.
    /// </summary>
    /// <returns></returns>
    public Guid LicSiteIdGet()
    {
      // Used by _SettingsCode and TreeNodeSet to recognise a site licence by comparing productID.
      return Library.Data.ValGuid(siteLicID);
    }
    /// <summary>
    /// Gets the application GUID.
    /// </summary>
    /// <returns></returns>
    public Guid LicAppIdGet()
    {
      return Library.Data.ValGuid(appLicID);
    }
    /// <summary>
    /// Gets the system GUID.
    /// </summary>
    /// <returns></returns>
    public Guid LicSystemIdGet()
    {
      return Library.Data.ValGuid(systemLicID);
    }
    /// <summary>
    /// Generates a new instance of the license
    /// </summary>
    /// <param name="productItem">Item of type Prodduct</param>
    /// <param name="siteLicence">True if this is for is a site license.</param>
    /// <param name="appLicence">True if this is for is an app license.</param>
    public Licence(Item productItem, bool siteLicence, bool appLicence)
    {
      // Starts from the product's own identity, then replaces it with the fixed site or app
      // identity. If both flags are true, the site branch wins and the app flag is ignored.
      parent = productItem;
      productID = productItem.ID;
      productCode = productItem.code;
      productDescription = productItem.description.getText();
      if (siteLicence == true)
      {
        productID = Library.Data.ValGuid(siteLicID);
        productCode = "SITE";//site license;
      }
      else if (appLicence == true)
      {
        productID = Library.Data.ValGuid(appLicID);
        productCode = "APP";//app license;
      }
    }
    /// <summary>
    /// Gets the result as a formatted display string (xxxx-xxxx-xxxx-xxxx).
    /// </summary>
    [XmlIgnore()]
    public string keyDisplay
    {
      get
      {
        // Groups the stored key in fours, e.g. key "ABCDEFGH" reads back as "ABCD-EFGH".
        return KeyFormated(this.key);
      }
      set
      {
        // Strips dashes and spaces, so assigning "ABCD-EFGH" or "ABCD EFGH" stores "ABCDEFGH".
        this.key = value.Replace("-", "").Replace(" ", "");
      }
    }
    /// <summary>
    /// Gets a value if the product is excluded from site licensing.
    /// </summary>
    /// <returns>True if excluded</returns>
    public bool SiteLicenseExclude() 
    {
      // Reads the [SiteLicExclude] marker from the parent item's attribute3. A null parent or null
      // attribute3 gives false.
      if (this.parent != null && this.parent.attribute3 != null && this.parent.attribute3.Contains("[SiteLicExclude]"))
        return true;
      return false;
    }
    /// <summary>
    /// Gets the feature name if set for custom products.
    /// </summary>
    /// <returns></returns>
    public string CustomFeatureKey() 
    {
      // Returns the value of a [FeatureKey=...] tag in the parent's attribute3, or "" when there
      // is no parent, no tag, or FindBlock fails.
      if (this.parent != null && this.parent.attribute3 != null && this.parent.attribute3.Contains("[FeatureKey=") == true)
      {
        string block, setting;
        if (Library.Strings.FindBlock("[FeatureKey=", "]", ref this.parent.attribute3, out block, out setting) == true)        
          return setting;        
      }
      return "";
    }
    /// <summary>
    /// Check custom feature key.
    /// </summary>
    /// <param name="fcBuffer">external Feature key to check</param>
    /// <returns></returns>
    public bool CustomFeatureValid(ref string fcBuffer)
    {
      // The ref parameter is changed in place. Spaces are removed first, and a matched [CF=] block
      // is cut out below, so the caller sees the shortened text.
      fcBuffer = fcBuffer.Replace(" ", "");
      string mainKey = CustomFeatureKey();
      // A product without its own feature key, or an empty external buffer, passes without any
      // check.
      if (mainKey.Length == 0)//no checking
        return true;
      if (fcBuffer.Length == 0)//no checking
        return true;
      //ignore other feature codes
      if (fcBuffer.ToUpper().Contains("[CF=") == false)
        return false;
      string block, setting;
      // Only the first [CF=] block found is examined.
      if (Library.Strings.FindBlock("[CF=", "]", ref fcBuffer, out block, out setting) == true)//find a [CF=] section
      {
        // Removes the matched block from the caller's buffer.
        fcBuffer = fcBuffer.Replace(block, "").Trim();//remove it from text        
        // Wrapping both sides in commas forces whole-entry matches. With setting "SALES,HR" and
        // mainKey "sales", ",SALES,HR," contains ",SALES," and passes, while mainKey "SAL" does
        // not.
        if (("," + setting.ToUpper() + ",").Contains("," + mainKey.ToUpper() + ",") == true)//apply to apply to this feature
          return true;
      }
      return false;
    }
    /// <summary>
    /// Applies site license rights to this license instance.
    /// </summary>
    /// <param name="siteLicense">License instance of site license</param>
    /// <returns>True if license was applied</returns>
    public bool SiteLicenseApply(Licence siteLicense)
    {
      try
      {
        // The checks run in order and the first failure returns false: demo product, missing site
        // licence, site licence without a key, this licence invalid, then product excluded from
        // site licensing.
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
          return false;
        //site license not supplied
        if (siteLicense == null)
          return false;
        //no key
        if (siteLicense.key.Length == 0)
          return false;
        //site licence not valid
        string SiteMessage = "";
        if (siteLicense.isValid == false && siteLicense.RestrictionsAreVaild(out SiteMessage) == true)
          return false;
        //this license not valid
        if (this.isValid == false)
          return false;
        //site license is excluded
        if (this.SiteLicenseExclude() == true)
          return false;
        //if you have a valid key then site license does not apply
        if (this.key.Length > 0)
        {
          //this license has expired but the site license has not
          if (this.isExpired == true && siteLicense.isExpired == false)
            return true;          
          // A product with its own key takes the site licence only when its own licence has
          // expired and the site licence has not.
          return false;
        }

        //Check Site Custom Keys are valid
        string customKey = siteLicense.featuresKey.Trim();
        if (CustomFeatureValid(ref customKey) == false)
          return false;
        if (customKey.Length > 0)
        {
          //apply to core, special case because everyone needs to be able to add a LSCore
          try
          {
            // A product coded "System" (compared case-insensitively) always receives the site
            // licence once custom features are present.
            if (this.parent.code.Equals("System", StringComparison.OrdinalIgnoreCase))
              return true;
            // The returned list is searched for ",CODE,", so its entries are expected to be
            // comma-delimited. An empty list means no product restriction.
            string sysChecklist = galrarix.Types.Product.Licence.FeatureKeyDatamodelListGet(customKey, true);
            if (sysChecklist.Length == 0)
              return true;
            //get code to check against list
            string pcode = this.parent.code;
            // Every custom-type product is checked under the shared code "CUSTOM" rather than its
            // own code.
            if (this.parent.licenceType == Item.LicenceTypeInternal.Custom)
              pcode = "CUSTOM";
            //special case - if app was found under a distribution then apply the license
            if (pcode.StartsWith("MQ") == true && sysChecklist.ToLower().Contains(",MQSYSDM,".ToLower()) == true && this.parent.licenceType == Item.LicenceTypeInternal.Distributed)
              return true;
            //this is not in the list of authorised key codes
            if (sysChecklist.ToUpper().Contains("," + pcode.ToUpper() + ",") == false)
              return false;
          }
          catch { }
        }
        // Reached after all exclusions pass.
        return true;
      }
      catch {  }
      //failed
      return true;
    }
    /// <summary>
    /// Gets a license description a .
    /// </summary>
    [XmlIgnore()]
    public string message
    {
      get
      {
        // Checks run in order and the first match supplies the text: demo, missing key (silent for
        // system items, otherwise a restriction message or "Unlicensed"), invalid key, expired,
        // then ten days or less remaining.
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return "Demo Only";
        }
        if (this.key.Length == 0)
        {
          if (this.parent.IsSystem() == true)
          {
            return "";
          }
          string restrictionMsg;
          if (this.RestrictionsAreVaild(out restrictionMsg) == false)
          {
            return restrictionMsg;
          }
          return "Unlicensed";
        }
        if (isValid == false)
        {
          string restrictionMsg;
          if (this.RestrictionsAreVaild(out restrictionMsg) == false)
          {
            return restrictionMsg;
          }
          return "Invalid License";
        }
        if (this.isExpired == true)
        {
          return "Expired License";
        }
        // Within ten days, renewable licences show "Auto Renewal" only once isRenewDue holds.
        // Non-renewable ones show a count, e.g. 7 days left gives "7 days remaining".
        if (this.isDaysLeft <= 10)
        {
          if (this.isRenewable == true)
          {
            if (this.isRenewDue == false)
            {
              return "";
            }
            else
            {
              return "Auto Renewal";
            }
          }
          return this.isDaysLeft.ToString() + " days remaining";
        }
        return "";
      }
    }
    /// <summary>
    /// Gets a license description a .
    /// </summary>
    public string MessageLocalized(galrarix.Localization localization)
    {
      // Same order as message, with two differences. A missing key is not tested for restrictions.
      // Renewable licences report the renewal count only at three days or fewer, e.g. 5 days gives
      // "" and 2 days gives the localized text with "2".
      if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
      {
        return localization.GetText("LicenseDemoOnly");
      }
      if (this.key.Length == 0)
      {
        if (this.parent.IsSystem() == true)
        {
          return "";
        }
        return localization.GetText("LicenseUnlicensed");
      }
      if (isValid == false)
      {
        string restrictionMsg;
        if (this.RestrictionsAreVaild(out restrictionMsg) == false)
        {
          return restrictionMsg;
        }
        return "Invalid License";
      }
      if (this.isExpired == true)
      {
        return localization.GetText("LicenseHasExpired");        
      }
      if (this.isDaysLeft <= 10)
      {
        if (this.isRenewable == true)
        {
          if (this.isDaysLeft <= 3)
          {
            return localization.GetText("LicenseAutoRenewalInDays", this.isDaysLeft.ToString());
          }
          return "";
        }
        return localization.GetText("LicenseDaysRemaining", this.isDaysLeft.ToString());
      }
      return "";
    }
    /// <summary>
    /// Gets a value if license has expired.
    /// </summary>
    [XmlIgnore()]
    public bool isExpired
    {
      get
      {
        // A licensed key that fails isValid also counts as expired. Otherwise the expiry date is
        // compared with ValDate of the current time.
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return false;
        }
        if (this.isLicenced == true)
        {
          if (isValid == false)
            return true;
          if (expiryDate < Library.Data.ValDate(DateTime.Now))
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Gets a value if license has limitations.
    /// </summary>
    [XmlIgnore()]
    public bool isLimited
    {
      get
      {
        // Any product without a key counts as limited. A keyed one is limited when past expiry or
        // when a [StartDate=] tag names a date still ahead.
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return false;
        }
        if (this.key.Length > 0)
        {
          if (expiryDate < Library.Data.ValDate(DateTime.Now))
          {
            return true;
          }          
          if (this.featuresKey.Length > 0)
          {
            if (this.featuresKey.Contains("[StartDate=") == true && DateTime.Now < this.StartDate)
            {
              return true;
            }
          }
          return false;
        }
        return true;
      }
    }
    /// <summary>
    /// Gets days left before license expires.
    /// </summary>
    [XmlIgnore()]
    public int isDaysLeft
    {
      get
      {
        // Demo products report a fixed 300 days.
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return 300;
        }
        if (this.isLicenced == true) 
        {
          if (isExpired == true)
            return -1;
          if (this.expiryDate < Library.Data.ValDate(DateTime.Now))
          {
            return -1;
          }
          // Whole days between the expiry date and ValDate of now, e.g. expiry ten days after
          // today gives 10. Expired or invalid keys give -1, and unlicensed products give 0.
          return this.expiryDate.Subtract(Library.Data.ValDate(DateTime.Now)).Days;
        }
        return 0;
      }
    }
    /// <summary>
    /// True if licence is eligable for automatic renewal
    /// </summary>
    [XmlIgnore()]
    public bool isRenewable
    {
      // Renewal applies only to keyed licences carrying an [AutoRenew= tag whose productCode is
      // exactly "APP", the code set by the app constructor.
      get
      {
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return false;
        }
        if (this.isLicenced == true)
        {
          if (this.featuresKey.Contains("[AutoRenew=") == false)
            return false;
          if (this.productCode.Equals("APP") == false)//only do it against application                          
            return false;
          return true;
        }
        return false;
      }
    }
    /// <summary>
    /// True if licence is due for automatic renewal
    /// </summary>
    [XmlIgnore()]
    public bool isRenewDue
    {
      get
      {
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return false;
        }
        if (this.isLicenced == true)
        {
          if (this.featuresKey.Contains("[AutoRenew=") == false)
            return false;
          if (this.productCode.Equals("APP") == false)//only do it against application                          
            return false;
          // Due when already past expiry or fewer than three whole days remain, e.g. 2 days left
          // is due and 3 is not.
          if (this.expiryDate < Library.Data.ValDate(DateTime.Now) || this.expiryDate.Subtract(Library.Data.ValDate(DateTime.Now)).Days < 3)//expired or about to expire                      
            return true;          
        }
        return false;
      }
    }
    /// <summary>
    /// True if licence is eligable for server access revoke checks
    /// </summary>
    [XmlIgnore()]
    public bool isRevokeCheck
    {
      get
      {
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return false;
        }
        if (this.isLicenced == true)
        {
          // Either tag turns on revoke checks, so auto-renewing licences are always
          // revoke-checked.
          if (this.featuresKey.Contains("[RCheck]") == true || this.featuresKey.Contains("[AutoRenew=") == true)
          {
            return true;
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Check license feature key for restrictions and feeds back a reason if exclusion came about.
    /// </summary>
    /// <returns>True if passed</returns>
    public bool RestrictionsAreVaild(out string message)
    {
      // Tests each feature tag in turn and returns false with an explanatory message on the first
      // failure. No feature text, demo products and unlicensed products pass. An exception inside
      // the checks ends in true with whatever message was set.
      message = "";
      try
      {
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return true;
        }
        if (isLicenced == true)
        {

          string features = this.featuresKey;
          if (features.Length == 0)
            return true;

          //server path
          if (features.Contains("[Server=") == true)
          {
            // Compares without regard to case, so "[Server=pc1]" matches a machine named "PC1".
            string pcname = System.Environment.MachineName;
            if (features.ToLower().Contains(("[Server=" + pcname + "]").ToLower()) == false)
            {
              message = "This license key is linked to a Server machine name " + pcname + " and this one is different. " + features;
              return false;
            }
          }
          //Domain Name
          if (features.Contains("[Domain=") == true)
          {
            // Same case-insensitive whole-tag match, against the current user's domain name.
            string domain = System.Environment.UserDomainName;
            if (features.ToLower().Contains(("[Domain=" + domain + "]").ToLower()) == false)
            {
              message = "This license key is linked to a Domain name and it does not match the current one '" + domain + "' " + features;
              return false;
            }
          }
          //StartDate
          if (features.ToLower().Contains("[StartDate=".ToLower()))
          {
            string Value, block;
            // The search runs on a lowercased copy, which is why the lowercase marker is used.
            string buffer = features.ToLower();
            if (Library.Strings.FindBlock("[startdate=", "]", ref buffer, out block, out Value) == true)//get to block
            {
              DateTime startDate = Library.Data.ValDate(Value);
              // The start date is compared with tomorrow's date, so only dates after tomorrow
              // fail. With today as the 10th, a start on the 11th passes and one on the 12th
              // fails.
              if (startDate > Library.Data.ValDate(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")))//day count ahead to push it forward to the end of the day
              {
                message = "Your license will activate on this date " + startDate.ToShortDateString();
                return false;
              }
            }
          }
          //VersionMaximum
          if (features.Contains("[Version="))
          {
            try
            {
              string value, key;
              if (galrarix.Library.Strings.FindBlock("[Version=", "]", ref features, out key, out value) == true)
              {
                Version app = this.parent.core.client.app.version;
                Version max = new Version(value);
                // Only versions above the cap fail, e.g. app 2.5 against [Version=2.4] fails and
                // 2.4 passes. A malformed version text throws and is swallowed, so the check is
                // skipped.
                if(app.CompareTo(max) > 0)//if too large then remove as license is not active
                {
                  message = "This license key is locked down to only versions up to " + max.ToString() + " and the current version " + app.ToString() + " is higher.";
                  return false;
                }
              }
            }
            catch { }
          }
          return true;
        }
      }
      catch { }
      //failed
      return true;
    }
    /// <summary>
    /// Gets a value if the license key is valid
    /// </summary>
    [XmlIgnore()]
    public bool isValid
    {
      get
      {
        //demo only
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return true;
        }
        //trail mode not valid otherwise         
        if (isLicenced == true)
        {
          // The key must equal the hash Gen builds from the current fields. Editing any hashed
          // field after issue makes this false.
          if (key.Equals(Gen(1618, false)) == false)
            return false;

          //custom code test
          if (this.CustomFeatureKey().Length > 0)
          {
            string f = featuresKey;
            if (this.CustomFeatureValid(ref f) == false)
              return false;
          }

          //restrictions test
          try
          {
            string msg;
            // Any restriction failure also makes the key invalid, which in turn makes isExpired
            // true.
            if (this.RestrictionsAreVaild(out msg) == false)
            {
              return false;
            }
          }
          catch { }
          return true;
          
        }
        return true;
      }
    }
    /// <summary>
    /// Gets a value if the license key start date is valid - used on the intro screen.
    /// </summary>
    [XmlIgnore()]
    public bool isStartDateOk
    {
      get
      {
        //demo only
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return true;
        }
        if (isLicenced == true)
        {
          // A key that does not match the hash returns true here, leaving that state to isValid.
          // Only the start-date restriction makes this false.
          if (key.Equals(Gen(1618, false)) == false) 
            return true;

          //custom code test
          if (this.CustomFeatureKey().Length > 0)
          {
            string f = featuresKey;
            if (this.CustomFeatureValid(ref f) == false)
              return false;
          }
          
          //restrictions test
          try
          {
            string msg;
            if (this.RestrictionsAreVaild(out msg) == false)
            {
              // Relies on the wording of the start-date message in RestrictionsAreVaild, so
              // changing that text changes this result.
              if (msg.Contains("activate on this date"))
                return false;
            }
          }
          catch { }
          return true;
        }
        return true;
      }
    }
    /// <summary>
    /// Gets start date the license will become active.
    /// </summary>
    [XmlIgnore()]
    public DateTime StartDate
    {
      get
      {
        try
        { 
          if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
          {
            // Demo products, unlicensed products, a missing tag or any failure all fall back to
            // the current time.
            return DateTime.Now;
          }
          if (isLicenced == true)
          {
            string features = this.featuresKey;            
            //StartDate
            if (features.ToLower().Contains("[StartDate=".ToLower()))
            {
              string Value, block;
              string buffer = features.ToLower();
              if (Library.Strings.FindBlock("[startdate=", "]", ref buffer, out block, out Value) == true)//get to block
              {
                // The date comes from the same lowercased [startdate=] block that
                // RestrictionsAreVaild reads.
                return Library.Data.ValDate(Value);
              }
            }
          }
        }
        catch { }
        return DateTime.Now;
      }
    }
    /// <summary>
    /// Gets a value for the whether the license has a key.
    /// </summary>
    [XmlIgnore()]
    public bool isLicenced
    {
      get
      {
        //demo only
        if (this.parent.licenceType == Item.LicenceTypeInternal.Demo)
        {
          return true;
        }
        // Any non-empty key counts, whether or not it matches the hash.
        if (key.Length > 0)
        {
          return true;
        }
        return false;
      }
    }
    /// <summary>
    /// Records the machine details the license was issued on.
    /// </summary>
    public void IssueSet()
    {
      // Records the machine name, domain, user, company and key at the time of issue.
      galrarix.Schema.Product.LicenceIssue info = new galrarix.Schema.Product.LicenceIssue();
      info.machineName = System.Environment.MachineName;
      info.domainName = System.Environment.UserDomainName;
      info.userName = System.Environment.UserName;
      info.created = DateTime.Now;
      info.companyName = this.companyName;
      info.key = key;
      try
      { 
        System.Net.IPHostEntry host;
        // IP addresses are added when host lookup succeeds. A lookup failure leaves the list as it
        // was and issuing continues.
        host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
          info.ip.Add(ip.ToString());
        }
      }
      catch { }
      string xml = galrarix.Library.Serialize.XmlStringWrite(info);     
      // The serialized record is stored encrypted in issue, which Save persists.
      this.issue = galrarix.Library.Data.EncryptTripleDES("LICENCE_ISSUE_KEY_PLACEHOLDER", xml);   
    }
    /// <summary>
    /// Builds the settings name "Licence.&lt;id&gt;.&lt;name&gt;", where id is the fixed site or
    /// app identifier for those licences and the parent item's ID otherwise. A non-site, non-app
    /// licence therefore needs parent set.
    /// </summary>
    private string _SettingsCode(string name)
    {
      if (productID.Equals(LicSiteIdGet()))
        return "Licence." + this.siteLicID + "." + name;
      if (productID.Equals(LicAppIdGet()))
        return "Licence." + this.appLicID + "." + name;
      return "Licence." + parent.ID.ToString() + "." + name;
    }
    /// <summary>
    /// Gets the result as a formatted display string (xxxx-xxxx-xxxx-xxxx).
    /// </summary>
    /// <param name="pkey"></param>
    /// <returns></returns>
    public string KeyFormated(string pkey)
    {
      // An empty key gives "".
      if (pkey.Length == 0)
        return "";
      string output = "";
      for (int i = 0; i < pkey.Length; i++)
      {
        output += Library.Strings.MidZ(pkey, i, 1);
        // A dash follows every fourth character except the last, so 16 characters give
        // xxxx-xxxx-xxxx-xxxx and 6 characters give "abcd-ef".
        if ((i + 1) % 4 == 0 && i != pkey.Length - 1)
          output += "-";
      }
      return output;
    }
    /// <summary>
    /// Serializes current instance to a xml file.
    /// </summary>
    /// <param name="filename">File path</param>
    public void SerializeFileWrite(string filename)
    {
      galrarix.Library.Serialize.XmlFileWrite(filename, this);
    }
    /// <summary>
    /// Deserializes a license from a xml file.
    /// </summary>
    /// <param name="filename">File path</param>
    /// <returns>License instance from file</returns>
    public Licence SerializeFileRead(string filename)
    {
      // Returns a new instance read from the file; this instance is left unchanged, and the result
      // has no parent.
      return (Licence)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
    }
    /// <summary>
    /// Serializes current instance to a xml string.
    /// </summary>
    /// <returns>String of text</returns>
    public string SerializeStringWrite()
    {
      return galrarix.Library.Serialize.XmlStringWrite(this);
    }
    /// <summary>
    /// Copies the license details to a license type instance.
    /// </summary>
    /// <param name="licence">Target license</param>
    public void Transfer(galrarix.Types.Product.Licence licence)
    {
      if (licence == null)
        licence = new galrarix.Types.Product.Licence();

      licence.companyName = this.companyName;
      licence.siteCode = this.siteCode;
      licence.key = this.key;
      // Copies the grouped form of the key in addition to the raw key.
      licence.keyDisplay = this.keyDisplay;
      licence.featuresKey = this.featuresKey;
      licence.expiryDate = this.expiryDate;
      licence.userCount = this.userCount;
      licence.userCountWebChannel = this.userCountWebChannel;
      licence.vendorCode = this.vendorCode;
      licence.vendorName = this.vendorName;
      licence.vendorContact = this.vendorContact;
      licence.vendorEmail = this.vendorEmail;
      if (this.category == Category.Concurrent_Users)
        licence.category = Types.Product.Licence.Category.Concurrent_Users;
      else if (this.category == Category.Named_Users)
        licence.category = Types.Product.Licence.Category.Named_Users;
      else if (this.category == Category.Other)//other     
        licence.category = Types.Product.Licence.Category.Other;

      //design time
      if (this.parent != null)
      {
        // Computed status values are copied only when a parent exists, because they all read it.
        licence.isValid = this.isValid;
        licence.isLicenced = this.isLicenced;
        licence.isExpired = this.isExpired;
        licence.isDaysLeft = this.isDaysLeft;
        licence.isStartDateOk = this.isStartDateOk;
        licence.startDate = this.StartDate;
        licence.message = this.message;
        licence.licenceType = this.parent.licenceType.ToString();
        licence.productID = this.productID;
        // An empty productCode falls back to the parent item's own code.
        if (string.IsNullOrEmpty(this.productCode))
        {
          licence.productCode = this.parent.code;
        }
        else
        {
          licence.productCode = this.productCode;
        }
        licence.productAttribute3 = this.parent.attribute3;
      }
      else
      {
        //server or else where
        licence.productID = this.productID;
        licence.productCode = this.productCode;
      }
    }
    /// <summary>
    /// Copies the license details from a license type instance.
    /// </summary>
    /// <param name="licence">Source license</param>
    public void TransferReverse(galrarix.Types.Product.Licence licence)
    {
      this.companyName = licence.companyName;
      this.siteCode = licence.siteCode;
      this.key = licence.key;
      // Runs after the key assignment above, so the stored key ends up as the source's keyDisplay
      // with dashes and spaces removed.
      this.keyDisplay = licence.keyDisplay;
      this.featuresKey = licence.featuresKey;
      this.expiryDate = licence.expiryDate;
      this.userCount = licence.userCount;
      this.userCountWebChannel = licence.userCountWebChannel;
      this.vendorCode = licence.vendorCode;
      this.vendorName = licence.vendorName;
      this.vendorContact = licence.vendorContact;
      this.vendorEmail = licence.vendorEmail;
      this.productCode = licence.productCode;
      this.productID = licence.productID;
      if (licence.category == galrarix.Types.Product.Licence.Category.Concurrent_Users)
        this.category = Licence.Category.Concurrent_Users;
      else if (licence.category == galrarix.Types.Product.Licence.Category.Named_Users)
        this.category = Licence.Category.Named_Users;
      else if (licence.category == galrarix.Types.Product.Licence.Category.Other)//other     
        this.category = Licence.Category.Other;
    }
    /// <summary>
    /// Sets the tree node text and colour from the license state.
    /// </summary>
    /// <param name="node">Tree node to update</param>
    /// <param name="localization">Localization for the texts</param>
    public void TreeNodeSet(System.Windows.Forms.TreeNode node, galrarix.Localization localization)
    {
      // The label starts as the product description. For system items it is replaced by the site,
      // application or custom licence name, chosen by productID.
      node.Text = this.parent.description.getText();
      if (this.parent.licenceType == Item.LicenceTypeInternal.System && this.parent.IsSystem())
      {
        if (productID.Equals(this.LicSiteIdGet()))
        {
          node.Text = localization.GetText("LicenseSite")+ " ";
        }
        else if (productID.Equals(this.LicAppIdGet()))
        {
          node.Text = localization.GetText("Application") + " ";
        }
        else
        {
          node.Text = localization.GetText("LicenseCustom") + " ";
        }
      }
      node.ForeColor = System.Drawing.Color.Black;
      // Only the first matching state is shown: no key (purple), start date ahead (purple),
      // invalid (red), expired (red), then days left. Days left turns deep pink when a renewal is
      // due or five days or fewer remain.
      if (this.key.Length == 0)
      {
        node.Text += "   (" + localization.GetText("LicenseUnlicensed") + ")";
        node.ForeColor = System.Drawing.Color.Purple;
      }
      else if (this.isStartDateOk == false)
      {
        node.Text += "   (" + localization.GetText("LicenseActivateDate", this.StartDate.ToShortDateString()) + ")";
        node.ForeColor = System.Drawing.Color.Purple;
      }
      else if (this.isValid == false)
      {
        node.Text += "   (" + localization.GetText("LicenseIsInvalid") + ")";
        node.ForeColor = System.Drawing.Color.Red;
      }
      else if (this.isExpired == true)
      {
        node.ForeColor = System.Drawing.Color.Red;
        node.Text += " (" + localization.GetText("LicenseHasExpired") + ")";
      }
      else
      {
        if (this.isRenewable == true)
        {          
          if (this.isRenewDue == true)
          {
            node.ForeColor = System.Drawing.Color.DeepPink;            
          }
          node.Text += "   (" + localization.GetText("LicenseAutoRenewalInDays", this.isDaysLeft.ToString()) + ")";
        }
        else
        {
          node.Text += "   (" + localization.GetText("LicenseDaysRemaining", this.isDaysLeft.ToString()) + ")";
          if (this.isDaysLeft <= 5)
          {
            node.ForeColor = System.Drawing.Color.DeepPink;
          }
        }
      }
      
    }
    /// <summary>
    /// Returns a complete clone of the license instance.
    /// </summary>
    /// <returns></returns>
    public galrarix.Schema.Product.Licence Clone()
    {
      // A deep copy by XML round trip, so XmlIgnore members such as parent are not copied and the
      // copy has a null parent.
      string xml = galrarix.Library.Serialize.XmlStringWrite(this);
      if (xml.Length == 0)
        return new Licence();
      return (galrarix.Schema.Product.Licence)galrarix.Library.Serialize.XmlStringRead(xml, this.GetType());      
    }
    /// <summary>
    /// Returns a complete clone of the license instance to attach to an item.
    /// </summary>
    /// <returns></returns>
    public Licence Clone(Item productItem)
    {
      string xml = galrarix.Library.Serialize.XmlStringWrite(this);
      if (xml.Length == 0)
        return new Licence();
      // Same round trip, then the copy is attached to the given item and its description set to
      // "Custom".
      Licence license = (Licence)galrarix.Library.Serialize.XmlStringRead(xml, this.GetType());
      license.parent = productItem;
      license.productDescription = "Custom";
      return license;
    }
    /// <summary>
    /// Removes the license and its key and all associated settings.
    /// </summary>
    /// <param name="core"></param>
    public void Clear(galrarix.Core core)
    {
      // The name "%" builds the pattern "Licence.<id>.%", which covers every setting this licence
      // saves.
      core.server.settings.Remove(this._SettingsCode("%"), true);
    }
    /// <summary>
    /// Loads the license key and all associated settings.
    /// </summary>
    /// <param name="core"></param>
    public void Load(galrarix.Core core)
    {
      try
      {
        // Fetches the licence's settings once with the same pattern, then reads each value from
        // that list with its default.
        galrarix.Server.Settings.List settings = core.server.settings.FindLike(this._SettingsCode("%"));
        this.companyName = settings.GetValue(this._SettingsCode("Company.Name"),"");
        this.siteCode = settings.GetValue(this._SettingsCode("Site.Code"), "");
        this.key = settings.GetValue(this._SettingsCode("Key"), "");
        this.featuresKey = settings.GetValue(this._SettingsCode("Features.Key"), "");
        this.expiryDate = settings.GetValue(this._SettingsCode("Expiry.Date"), DateTime.Now);
        this.userCount = settings.GetValue(this._SettingsCode("User.Count"), 0);
        this.userCountWebChannel = settings.GetValue(this._SettingsCode("User.Count.WC"), 0);
        this.vendorCode = settings.GetValue(this._SettingsCode("Vendor.Code"), "");
        this.vendorName = settings.GetValue(this._SettingsCode("Vendor.Name"), "");
        this.vendorEmail = settings.GetValue(this._SettingsCode("Vendor.Email"), "");
        this.vendorContact = settings.GetValue(this._SettingsCode("Vendor.Contact"), "");
        this.productCode = settings.GetValue(this._SettingsCode("Product.Code"), "");
        this.issue = settings.GetValue(this._SettingsCode("Issue"), "");
        // Unrecognised or missing category text leaves the current category unchanged.
        string category = settings.GetValue(this._SettingsCode("Category"), "");
        //category set
        if (category.ToLower().Equals(Licence.Category.Concurrent_Users.ToString().ToLower()))
        {
          this.category = Licence.Category.Concurrent_Users;
        }
        else if (category.ToLower().Equals(Licence.Category.Named_Users.ToString().ToLower()))
        {
          this.category = Licence.Category.Named_Users;
        }
        else if (category.ToLower().Equals(Licence.Category.Other.ToString().ToLower()))//other
        {
          this.category = Licence.Category.Other;
        } 
      }
      catch(Exception ex)
      {
        // Errors are logged rather than thrown, so a failed load can leave fields only partly
        // updated.
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Saves the license key and all associated settings.
    /// </summary>
    /// <param name="core"></param>
    public void Save(galrarix.Core core)
    {
      try
      {
        // A key that is empty after trimming deletes every stored setting for this licence instead
        // of saving.
        if (this.key.Trim().Length == 0)//nothing to save
        {
          this.Clear(core);
        }
        else
        {
          core.server.settings.Update(_SettingsCode("Company.Name"), this.companyName, true);
          core.server.settings.Update(_SettingsCode("Site.Code"), this.siteCode, true);
          core.server.settings.Update(_SettingsCode("Category"), this.category.ToString(), true);
          core.server.settings.Update(_SettingsCode("Key"), this.key, true);
          core.server.settings.Update(_SettingsCode("Features.Key"), this.featuresKey, true);
          // The expiry date is passed through ValDate before it is stored.
          core.server.settings.Update(_SettingsCode("Expiry.Date"), Library.Data.ValDate(this.expiryDate), true);
          core.server.settings.Update(_SettingsCode("User.Count"), this.userCount, true);
          core.server.settings.Update(_SettingsCode("User.Count.WC"), this.userCountWebChannel, true);
          core.server.settings.Update(_SettingsCode("Vendor.Code"), this.vendorCode, true);
          core.server.settings.Update(_SettingsCode("Vendor.Name"), this.vendorName, true);
          core.server.settings.Update(_SettingsCode("Vendor.Email"), this.vendorEmail, true);
          core.server.settings.Update(_SettingsCode("Vendor.Contact"), this.vendorContact, true);
          core.server.settings.Update(_SettingsCode("Product.Code"), this.productCode, true);          
          core.server.settings.Update(_SettingsCode("Issue"), this.issue, true);          
        }
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Generate a licence key from data inside the class instance.
    /// </summary>
    /// <param name="p">Password that fails unless 1618</param>
    /// <param name="format">True to return the key formatted as xxxx-xxxx-xxxx-xxxx</param>
    /// <returns></returns>
    public string Gen(int p, bool format)
    {
      // Any other value for p yields "", which no stored key can equal once a key is set.
      if (p != 1618)
        return "";
      // Only these fields are hashed, lowercased and separated by CRLF. Vendor name, contact and
      // email, user names and dates other than expiry can change without affecting the key.
      string buffer = "/SC=" + siteCode.ToLower() +
                      "\r\n/CN=" + companyName.ToLower() +
                      "\r\n/FK=" + featuresKey.ToLower() +
                      "\r\n/ED=" + string.Format("{0:yyyy-MM-dd}", expiryDate) +
                      "\r\n/VC=" + vendorCode.ToLower() + 
                      "\r\n/UC" + userCount.ToString() +
                      "\r\n/CT" + category.ToString().ToLower() +
                      "\r\n/PI" + productID.ToString().ToLower() +
                      "\r\n/PC" + productCode.ToLower();
      // A web-channel count of zero adds nothing, so zero gives the same key as a licence without
      // that field.
      if (userCountWebChannel > 0)
      {
        buffer += "\r\n/UWC" + userCountWebChannel.ToString();
      }      
      // The SHA1 text is cleaned of '=' and has '/', '+', '0' and '1' swapped for other
      // characters. The first 16 characters, uppercased, form the key.
      string secrete = galrarix.Library.Strings.MidZ(galrarix.Library.Data.HashSHA1(buffer).Replace("=", "").Replace("/", "X").Replace("+", "Z").Replace("0", "Y").Replace("0","9").Replace("1","9"), 0, 16).ToUpper();    
      if (format == true)
        return this.KeyFormated(secrete);
      return secrete;
    }
  }
}
