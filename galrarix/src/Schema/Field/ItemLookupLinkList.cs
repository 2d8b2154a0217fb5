/*
 * Keeps an ordered list of ItemLookupLinkItem entries. XML writes them as repeated LookupLinkItem
 * elements, and the binary form writes a count followed by each entry as an object. Add, Remove
 * and Clear pass straight to the list, and FindID does a linear search.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema;

namespace galrarix.Schema.Field
{
    [Serializable]
    [XmlType ( Namespace = "Schema.Field", TypeName = "FieldItemLookupLinkList")]
    public class ItemLookupLinkList : galrarix.Library.SerializeFast.INxSerializable
    {
        public const Int16 fixedID = 2837;
        [XmlElement("LookupLinkItem")]
        public List<ItemLookupLinkItem> items = new List<ItemLookupLinkItem>();

        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            // The count goes first so that Deserialize knows how many ReadObject calls to make.
            w.WriteObject(items.Count);
            for (int c = 0; c < items.Count; c++)
            {
                w.WriteObject(items[c]);
            }
        }

        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            int count = (int)r.ReadObject();
            // Reading replaces the list rather than appending to it, so entries held before
            // Deserialize are dropped.
            items = new List<ItemLookupLinkItem>();
            for (int c = 0; c < count; c++)
            {
                items.Add((ItemLookupLinkItem)r.ReadObject());
            }
        }

        public void Add(ItemLookupLinkItem xitem)
        {
            items.Add(xitem);
        }

        public Boolean Remove(ItemLookupLinkItem xitem)
        {
            return items.Remove(xitem);
        }

        public void Clear()
        {
            items.Clear();
        }

        public ItemLookupLinkItem FindID(Guid ID)
        {
            // Returns the first entry whose Guid matches, or null when nothing matches or the
            // field was set to null; later duplicates are never returned.
            if (items == null)
                return null;
            foreach (ItemLookupLinkItem linkItem in items)
            {
                if (linkItem.ID.Equals(ID))
                {
                    return linkItem;
                }
            }
            return null;
        }
    }
}
