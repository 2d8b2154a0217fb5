/*
 * Serializable record of one issued licence: the machine, domain, user and company it went to, its
 * key, its creation time and its IP addresses.
 */
using System;
using System.Xml.Serialization;
namespace galrarix.Schema.Product
{
    [Serializable()]
    [XmlTypeAttribute(TypeName="ProductLicenceIssue")]
    public class LicenceIssue
    {
        public string machineName = "";
        public string domainName = "";
        public string userName = "";
        /// <summary>
        /// Holds local time from when the object was built, unless deserialization supplies a
        /// value.
        /// </summary>
        public DateTime created = DateTime.Now;
        public string companyName = "";
        public string key = "";
        public System.Collections.Generic.List<string> ip = new System.Collections.Generic.List<string>();
    }
}
