/*
 * Holds a single Guid link, written as an XML attribute or through the fast binary interface.
 * Serialize writes one object and Deserialize reads one object back as a Guid, so the two must
 * change together.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema;

namespace galrarix.Schema.Field
{
    [Serializable]
    [XmlType ( Namespace = "Schema.Field", TypeName = "FieldItemLookupLinkItem")]
    public class ItemLookupLinkItem : galrarix.Library.SerializeFast.INxSerializable
    {
        public const Int16 fixedID = 2838;
        [XmlAttribute]
        public System.Guid ID;

        public ItemLookupLinkItem()
        {
        }

        public ItemLookupLinkItem(System.Guid ID)
        {
            this.ID = ID;
        }

        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(ID);
        }

        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();
        }
    }
}
