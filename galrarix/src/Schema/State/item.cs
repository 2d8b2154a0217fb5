/*
 * Holds one named state entry: an Item keyed by a code carries a list of ItemColumn values, each
 * tagged by an optional subcode. Items order by lowercased code, which lets the state list sort
 * them and binary-search them.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using System.Collections.Generic;

namespace galrarix.Schema.State
{
	[Serializable()]
	[XmlTypeAttribute(Namespace="Schema.State", TypeName="StateItemColumn")]
    public class ItemColumn
    {
		public object value;
		[XmlAttribute] public string subCode = "";

		public ItemColumn()
		{
		}

		public ItemColumn(string subCode, object value)
		{
			this.subCode = subCode;
			// A subcode ending in DESenc stores the value formatted to text and run through
			// EncryptTripleDES, so later lookups return that result rather than the original
			// object.
			if (subCode.Length > 0 && subCode.EndsWith("DESenc" ))
            {
				this.value =galrarix.Library.Data.EncryptTripleDES("ENCRYPTION_KEY_PLACEHOLDER",galrarix.Library.Strings.FormatObject(value));
			}
			else
            {
				this.value = value;
			}
		}
	}

	[Serializable()]
	[XmlTypeAttribute(Namespace="Schema.State", TypeName="StateItem")]
	public class Item : IComparable<Item>
    {
		[XmlElement("StateItemColumn")] public List<ItemColumn> itemColumn = new List<ItemColumn>();

		public string code;

		public Item()
		{
		}

		public Item(string code)
        {
			this.code = code;
		}

		public Item(string code, object value)
        {
			this.code = code;
			itemColumn.Add(new ItemColumn("",value));
		}

		public void Add(ItemColumn xitemColumn)
        {
			itemColumn.Add(xitemColumn);
		}
		
		public void Add(object value)
        {
			itemColumn.Add(new ItemColumn("",value));
		}
		
		public void Add(string subCode, object value)
        {
			itemColumn.Add(new ItemColumn(subCode,value));
		}

		public int CompareTo(Item other)
        {
			// Both codes are lowercased, so sorting and binary search agree with the list's
			// case-insensitive lookups; a null code on either side throws.
			return (this.code.ToLower().CompareTo(other.code.ToLower()));
		}

	}
}
