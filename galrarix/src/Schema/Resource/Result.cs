/*
 * Carries a status, a message and a byte buffer for a resource reply; buffer is null until it is
 * set.
 */
namespace galrarix.Schema.Resource
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "ResourceResult", Namespace = "Schema.Resource")]
    public class Result
    {
        public galrarix.Schema.Resource.Status status;

        public string message = "";

        public byte[] buffer;

        public Result()
        {
        }
    }
}
