/*
 * Serializable XML data holder pairing a byte payload with a Status and error text.
 */
using System;

namespace galrarix.Schema.CustomTable
{
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Schema.CustomTable", TypeName = "Package")]
    public class Package
    {
        public byte[] productItemStream;
        public Status status;
        /// <summary>
        /// Defaults to empty, not null, when no error text is set.
        /// </summary>
        public string errorMessage = "";
        public Package()
        {

        }
    }
}
