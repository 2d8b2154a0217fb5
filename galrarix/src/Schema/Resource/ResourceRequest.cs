/*
 * Identifies a resource by category and code, with a product code and a compression flag that
 * defaults to true.
 */
namespace galrarix.Schema.Resource
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "ResourceRequest", Namespace = "Schema.Resource")]
    public class ResourceRequest
    {
        public galrarix.Schema.Resource.Category category;

        public string code = "";

        public string productCode = "";

        public bool compressData = true;

        public ResourceRequest()
        {
        }

        /// <summary>
        /// Sets only category and code; productCode stays empty and compressData stays true.
        /// </summary>
        public ResourceRequest(galrarix.Schema.Resource.Category category, string code)
        {
            this.category = category;
            this.code = code;
        }
    }
}
