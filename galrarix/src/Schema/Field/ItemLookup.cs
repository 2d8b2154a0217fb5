/*
 * Holds the settings for a field lookup and moves them in two formats: XML through the member
 * attributes, and a binary format through the INxSerializable methods. Serialize writes eight
 * members in a fixed order, and Deserialize reads them back in that same order. Clone builds an
 * independent copy by an XML round trip. The copy constructor carries over only top and parmList.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Schema;

namespace galrarix.Schema.Field
{
    /// <summary>
    /// Lookup settings for a field; the binary field order in Serialize and Deserialize must match
    /// exactly.
    /// </summary>
    [Serializable]
    [XmlType ( Namespace = "Schema.Field", TypeName = "FieldItemLookup")]
    public class ItemLookup : galrarix.Library.SerializeFast.INxSerializable
    {
        public const Int16 fixedID = 2836;
        [XmlAttribute]
        public ItemLookupCategory category;
        [XmlAttribute]
        public System.Guid linkID;
        [XmlAttribute]
        public System.Guid link2ID;
        [XmlAttribute]
        public galrarix.Schema.Field.ItemLookupMode mode;
        [XmlAttribute]
        public int top;
        [XmlAttribute]
        public Boolean showSelectedRange;

        [XmlAttribute]
        public string parmList = "";

        public ItemLookupLinkList linkList;


        public ItemLookup() 
        {
        }
        /// <summary>
        /// Every other member keeps its default value, so category, mode and the link IDs must be
        /// set separately.
        /// </summary>
        public ItemLookup(int top, string parmList)
        {
            this.top = top;
            this.parmList = parmList;
        }

        // copy not a reference
        public ItemLookup(ItemLookup seed)
        {
            // If seed is null, the new instance keeps the field defaults, and parmList keeps its
            // initializer.
            if (seed != null)
            {
                this.top = seed.top;
                this.parmList = seed.parmList;
            }
        }

        /// <summary>
        /// Because this is an explicit interface implementation, it can only be called through an
        /// INxSerializable reference.
        /// </summary>
        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(category);
            w.WriteObject(linkID);
            w.WriteObject(link2ID);
            w.WriteObject(mode);
            w.WriteObject(top);
            w.WriteObject(showSelectedRange);
            w.WriteObject(parmList);
            w.WriteObject(linkList);
        }

        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            // Each cast unboxes to an exact type, so a stream written in another order or with
            // other types throws InvalidCastException.
            this.category = (ItemLookupCategory)r.ReadObject();
            this.linkID = (Guid)r.ReadObject();
            this.link2ID = (Guid)r.ReadObject();
            this.mode = (ItemLookupMode)r.ReadObject();
            this.top = (int)r.ReadObject();
            this.showSelectedRange = (Boolean)r.ReadObject();
            this.parmList = (string)r.ReadObject();
            this.linkList = (ItemLookupLinkList)r.ReadObject();
        }

        /// <summary>
        /// Deep copy made by an XML round trip, so only members that XML serialization writes are
        /// carried over.
        /// </summary>
        public ItemLookup Clone()
        {
            // The result shares no references with this instance, but the round trip costs more
            // than a field copy.
            return (ItemLookup)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType());
        }
    }
}
