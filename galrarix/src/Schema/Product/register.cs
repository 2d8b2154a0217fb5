/*
 * Registration payload for a product licence. LicenceRegister bundles the licence, company,
 * contact, app usage and machine telemetry with a UTC submit time, and writes itself out as JSON
 * or XML through the Serialize helpers. Telemetry collects most machine facts from the environment
 * when it is built. The full constructor adds network and machine identifiers and details of the
 * running app instance.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema.Company;
using galrarix.Types.Product;
namespace galrarix.Schema.Product
{
    [Serializable()]
    [XmlTypeAttribute(TypeName = "ProductLicenceRegisterApp")]
    public class LicenceRegisterApp
    {
        public string instanceNo = "";
        public string instanceName = "";
        public string serviceName = "";
        public string version = "";
        public int siteSetupUserCount = 0;
        public int publisherCount = 0;
        public int schedulerCount = 0;
        public int usageUserCount = 0;
        public int usageUserWebCount = 0;
        public string dataModelList = "";
        public string usageOther = "";
        public string other = "";
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName = "ProductLicenceRegisterContact")]
    public class LicenceRegisterContact
    {
        public string name = "";
        public string company = "";
        public string address = "";
        public string phone = "";
        public string email = "";
        public string comments = "";
        public string category = "";
        public string other = "";
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName = "ProductLicenceRegisterTelemetry")]
    public class LicenceRegisterTelemetry
    {
        public string location = "";
        /// <summary>
        /// These initializers read the current machine, domain, user, time zone, culture and OS
        /// each time a telemetry object is created, so the values describe the process that built
        /// it.
        /// </summary>
        public string computer = System.Environment.MachineName;
        public string ipAddress = "";
        public string macAddress = "";
        public string machineGuid = "";
        public string domainName = System.Environment.UserDomainName;
        public string userAccount = System.Environment.UserName;
        public string timeZone = System.TimeZoneInfo.Local.StandardName; // Australian Eastern Standard Time
        public string timeCity = System.TimeZoneInfo.Local.DisplayName;  // (UTC+10:00) Canberra, Melbourne, Sydney
        public string culture = System.Globalization.CultureInfo.CurrentCulture.Name;
        public string os = System.Environment.OSVersion.ToString();
        public string other = "";
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName = "ProductLicenceRegister")]
    public class LicenceRegister
    {
        public double regVersion = 1.0;
        public int maxLimit = 0;
        public string mode = "";
        public string languageCode = "";
        public DateTime submitDateTimeUTC = DateTime.UtcNow;
        public string regOptions = "";

        public Licence licence = new Licence();
        public LicenceRegisterTelemetry telemetry = new LicenceRegisterTelemetry();
        public galrarix.Schema.Company.Item company = new galrarix.Schema.Company.Item();
        public LicenceRegisterContact contact = new LicenceRegisterContact();
        public LicenceRegisterApp app = new LicenceRegisterApp();

        /// <summary>
        /// Leaves only the field defaults, with the network identifiers and app details empty.
        /// </summary>
        public LicenceRegister()
        {
        }

        /// <summary>
        /// Stores the given licence and company in place of the defaults and refreshes the submit
        /// time. ipAddress, macAddress and machineGuid come from the Security helpers. The instance
        /// number and title come from galrarix.App.instance, which must be non-null here.
        /// serviceName, the counts and the contact stay at their defaults.
        /// </summary>
        public LicenceRegister(Licence licence, Company.Item company, string languageCode, string appVersion)
        {
            this.submitDateTimeUTC = DateTime.UtcNow;
            this.languageCode = languageCode;
            this.licence = licence;
            this.company = company;
            telemetry.ipAddress = galrarix.Library.Security.ComputerIpAddressGet();
            telemetry.macAddress = galrarix.Library.Security.ComputerMacAddressGet();
            telemetry.machineGuid = galrarix.Library.Security.MachineGuidGet();
            app.instanceNo = galrarix.App.instance.idNo;
            app.instanceName = galrarix.App.instance.GetTitle();
            app.version = appVersion;
        }

        /// <summary>
        /// The JSON and XML forms serialize the same object, so both carry the telemetry and app
        /// details filled in above.
        /// </summary>
        public string ConvertToJson()
        {
            return galrarix.Library.Serialize.JsonStringWrite(this);
        }

        public string ConvertToXml()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }
    }
}
