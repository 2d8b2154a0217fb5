/*
 * Pairs a resource's category and code with its Result, and turns the whole item into bytes
 * through Serialize.BinaryArrayWrite, optionally compressed.
 */
namespace galrarix.Schema.Resource
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "ResourceItem", Namespace = "Schema.Resource")]
    public class Item
    {
        public galrarix.Schema.Resource.Category category;

        public string code = "";

        public galrarix.Schema.Resource.Result result = new galrarix.Schema.Resource.Result();

        public Item()
        {
        }

        /// <summary>
        /// Copies only code and category from the request; productCode and compressData are not
        /// kept, and result starts as an empty Result.
        /// </summary>
        public Item(ResourceRequest resourceRequest)
        {
            this.code = resourceRequest.code;
            this.category = resourceRequest.category;
        }

        public byte[] ToArray(bool compressData)
        {
            return Serialize.BinaryArrayWrite(this, compressData);
        }
    }
}
