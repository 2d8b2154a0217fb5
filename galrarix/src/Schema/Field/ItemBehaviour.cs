/*
 * Groups a field's suppression, write-back, filter and output behaviour. The flat settings use
 * short XML attribute names, filter and output are nested objects, and the whole object copies
 * itself through an XML round trip.
 */
namespace galrarix.Schema.Field
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "FieldItemBehaviour", Namespace = "Schema.Field")]
    public class ItemBehaviour
    {
        [XmlAttribute("supRoot")]
        public bool suppressAtRootLevel;

        [XmlAttribute("supChild")]
        public bool suppressAtChildLevel;

        [XmlAttribute("supCond")]
        public string suppressCondition = "";

        [XmlAttribute("writeBack")]
        public bool allowWriteBack = true;

        [XmlAttribute("Other")]
        public string other = "";

        public string dynamic = "";

        /// <summary>
        /// Not serialized, so it is false again on any object produced by Clone or
        /// SerializeStringRead.
        /// </summary>
        [XmlIgnore()]
        public bool dynamicDone;

        public galrarix.Schema.Field.FilterBehaviour filter = new galrarix.Schema.Field.FilterBehaviour();

        public galrarix.Schema.Field.OutputBehaviour output = new galrarix.Schema.Field.OutputBehaviour();

        public ItemBehaviour()
        {
        }

        public galrarix.Schema.Field.ItemBehaviour Clone()
        {
            // The copy is deep and includes the nested filter and output objects.
            string xBuffer = this.SerializeStringWrite();
            return this.SerializeStringRead(xBuffer);
        }

        public galrarix.Schema.Field.ItemBehaviour SerializeStringRead(string buffer)
        {
            // An empty buffer gives a default ItemBehaviour.
            if (buffer.Length == 0)
            {
                return new galrarix.Schema.Field.ItemBehaviour();
            }
            return (galrarix.Schema.Field.ItemBehaviour)Serialize.XmlStringRead(buffer, this.GetType());
        }

        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
    }
}
