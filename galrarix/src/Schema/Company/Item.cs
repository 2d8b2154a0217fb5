/*
 * Holds a company's name and contact details as serializable strings, each defaulting to empty, so
 * a fresh item writes every element with blank text rather than omitting it.
 */
using System;
using System.Xml.Serialization;

using galrarix.Library;

namespace galrarix.Schema.Company
{
    #region Enums - None

    #endregion

    #region Classes

    [Serializable]
    [XmlType(Namespace = "Schema.Company", TypeName = "CompanyItem")]
    public class Item
    {
        public string companyName = "";
        public string address1 = "";
        public string address2 = "";
        public string city = "";
        public string postCode = "";
        public string state = "";
        public string country = "";
        public string phone = "";
        public string fax = "";
        public string email = "";
        public string webSite = "";
    }
    #endregion


}
