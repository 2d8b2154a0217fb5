/*
 * Holds a list of connection settings with its own ID, and writes it to and reads it from the
 * library's fast binary format. It also picks the primary item from a template list and builds
 * connection settings from it. Those methods read only the template list, not items.
 */
using System;

using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using System.Collections.Generic;

namespace galrarix.Connection
{
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.Connection", TypeName = "ConnectionList")]
    public class List : INxSerializable
	{
		public const short fixedID = 1296;

        public Guid ID =  Guid.NewGuid();

        [System.Xml.Serialization.XmlElement("ConnectionItem")]
        public List<ItemDetails> items = new List<ItemDetails>();
        [System.Xml.Serialization.XmlIgnore]
        public ItemDetails this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public static void SerializeFastRegister()
		{
			galrarix.Library.Serialize.Register(typeof(galrarix.Connection.List), fixedID);
		}
		void INxSerializable.Serialize(INxBinaryWriter w)
		{
			// Writes ID, then the count, then each item. Deserialize reads them in the same order,
			// so the two methods must change together.
			w.WriteObject(ID);
            w.WriteObject(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                w.WriteObject(items[i]);
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
		{
			ID = (Guid)r.ReadObject();
            int cnt = (int)r.ReadObject();
            // Replaces the list rather than appending to it, so any items held before are dropped.
            items = new List<ItemDetails>();
            for (int i = 0; i < cnt; i++)
            {
                items.Add((ItemDetails)r.ReadObject());
            }
        }

        //##########################################################################
        public void Add(galrarix.Connection.ItemDetails xitem)
        {
            items.Add(xitem);
        }
        //##########################################################################
        public galrarix.Connection.ItemDetails GetPrimaryConnection(galrarix.Connection.Template.List connTemplateList)
        {
            // Returns null when the template list has no items. The template item gets its parent
            // set before its connection string is built.
            galrarix.Connection.Template.Item tItem = GetPrimaryConnectionTemplate(connTemplateList);
			
			if (tItem == null) { return null; }
			if (tItem.parent == null)
			{
				tItem.parent = connTemplateList;
			}
			return new ItemDetails(tItem);
        }
        //##########################################################################
        public galrarix.Connection.ItemDetails GetPrimaryConnection(galrarix.Connection.Template.List connTemplateList, List<KeyValuePair<string, string>> propOverride)
        {
			galrarix.Connection.Template.Item tItem = GetPrimaryConnectionTemplate(connTemplateList);

            if (tItem == null) { return null; }
            if (tItem.parent == null)
            {
                tItem.parent = connTemplateList;
            }
            return new ItemDetails(tItem, propOverride);
        }
        //##########################################################################
        public galrarix.Connection.Template.Item GetPrimaryConnectionTemplate(galrarix.Connection.Template.List connTemplateList)
        {
			// Three passes choose the item: the first enabled and visible item, otherwise the
			// first enabled item, otherwise the first disabled item, which is then enabled.
			// Example: [A disabled, B enabled but hidden] returns B, while [A disabled, B
			// disabled] enables and returns A. An empty list returns null.
			for (int i = 0; i < connTemplateList.items.Count; i++)
			{
				if (connTemplateList.items[i].enabled && connTemplateList.items[i].visible)
				{
					if (connTemplateList.items[i].parent == null)
					{
						connTemplateList.items[i].parent = connTemplateList;
					}
					return connTemplateList.items[i];
				}
			}
			for (int i = 0; i < connTemplateList.items.Count; i++)
			{
				if (connTemplateList.items[i].enabled)
				{
					if (connTemplateList.items[i].parent == null)
					{
						connTemplateList.items[i].parent = connTemplateList;
					}
					return connTemplateList.items[i];
				}
			}
			for (int i = 0; i < connTemplateList.items.Count; i++)
			{
				// Reached only when no item is enabled, so this returns the first item and changes
				// the template list.
				if (!connTemplateList.items[i].enabled)
				{
					connTemplateList.items[i].enabled = true;
					if (connTemplateList.items[i].parent == null)
					{
						connTemplateList.items[i].parent = connTemplateList;
					}
					return connTemplateList.items[i];
				}
			}
			return null;
        }
    }
}
