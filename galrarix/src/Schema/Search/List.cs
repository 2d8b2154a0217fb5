/*
 * Wraps a list of search entries, which can be looked up or removed by reference, by position or
 * by ID.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Schema.Search
{
	public class List
	{
		public List<Schema.Search.Item> items = new List<Schema.Search.Item>();
		
		/// <summary>
		/// Excluded from XML serialization; only the items list is written.
		/// </summary>
		[XmlIgnore]
		public Schema.Search.Item this[int index]
		{
			get
			{
				return items[index];
			}
			set
			{
				items[index] = value;
			}
		}

		public bool Remove(Schema.Search.Item xitem)
		{
			return items.Remove(xitem);
		}
		/// <summary>
		/// Returns false when no entry has this ID.
		/// </summary>
		public bool Remove(Guid ID)
		{
			Schema.Search.Item xitem;
			if (FindID(ID,out xitem))
			{
				return items.Remove(xitem);
			}
			else
			{
				return false;
			}
		}

		public void Add(Schema.Search.Item xitem)
		{
			items.Add(xitem);

		}
		
		/// <summary>
		/// This is a linear scan that returns the first entry with this ID, or null and false when
		/// there is none.
		/// </summary>
		public bool FindID(Guid ID, out Schema.Search.Item xitem)
		{
			
			
			foreach (Item item in items)
			{
				if (item.ID.Equals(ID))
				{
					xitem = item;
					return true;
				}
			}
			xitem = null;
			return false;
		}



	}
}
