/*
 * Describes one column by its data type text, name and Int16 ordinal, saved as XML attributes or
 * through the fast binary interface. Serialize writes dataType, name and ordinal in that order.
 * Deserialize reads them back in the same order with casts to string, string and Int16, so any
 * change must touch both methods.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Schema;

namespace galrarix.Schema.Field
{
    [Serializable]
    [XmlType ( Namespace = "Schema.Field", TypeName = "FieldItemSqlOrginal")]
    public class ItemSqlOrginal : galrarix.Library.SerializeFast.INxSerializable
    {
        public const Int16 fixedID = 2835;
        [XmlAttribute]
        public string dataType = "";
        [XmlAttribute]
        public string name = "";
        [XmlAttribute]
        public Int16 ordinal;

        public ItemSqlOrginal()
        {
        }

        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(this.dataType);
            w.WriteObject(this.name);
            w.WriteObject(this.ordinal);
        }

        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            this.dataType = (string)r.ReadObject();
            this.name = (string)r.ReadObject();
            this.ordinal = (Int16)r.ReadObject();
        }
    }
}
