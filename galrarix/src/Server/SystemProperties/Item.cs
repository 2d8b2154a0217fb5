/*
 * Holds one system property as a named value plus an encrypt flag; code and encrypt serialize as
 * XML attributes, value as a child element, and the two-argument constructor leaves encrypt false.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Server.SystemProperties
{
    [Serializable]
    [XmlType("SystemPropertiesItem", Namespace = "galrarix.Server.SystemProperties")]
    public class Item
    {
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public bool encrypt = false;
        public object value = "";

        public Item()
        {
        }

        public Item(string code, object value)
        {
            this.code = code;
            this.encrypt = false;
            this.value = value;
        }

        public Item(string code, object value, bool encrypt)
        {
            this.code = code;
            this.encrypt = encrypt;
            this.value = value;
        }
    }
}
