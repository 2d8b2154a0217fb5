/*
 * Keeps user groups in a list with index access, add and remove. It answers whether a group exists
 * by ID or by code, optionally returning the first match, and generates a group code not yet used
 * by any group.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.UserGroup
{
	[Serializable()]
	[XmlType(Namespace = "Types.UserGroup", TypeName = "UserGroupList")]
	public class List
	{
		/// <summary>
		/// Each group is written as a repeated UserGroupList element directly under the list
		/// element.
		/// </summary>
		[XmlElement("UserGroupList")]
		public List<Item> items = new List<Item>();

		public List()
		{
		}

		[XmlIgnore]
		public Item this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(Item xitem)
		{
			items.Add(xitem);
		}

		public void Remove(Item xitem)
		{
			items.Remove(xitem);
		}

		public bool FindID(Guid id)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].ID.Equals(id))
					return true;
			}

			return false;
		}

		public bool FindID(Guid id, out Item xitem)
		{
			// xitem is cleared before the search, so it is null whenever false is returned.
			xitem = null;

			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].ID.Equals(id))
				{
					xitem = items[i];
					return true;
				}
			}

			return false;
		}
		

		public bool FindCode(string code)
		{
			for (int i = 0; i < items.Count; i++)
			{
				// Codes match case-insensitively under the current culture, whereas
				// CreateUniqueCode compares ordinally while ignoring case.
				if (items[i].code.Equals(code, StringComparison.CurrentCultureIgnoreCase))
					return true;
			}

			return false;
		}

		public bool FindCode(string code, out Item xitem)
		{
			xitem = null;

			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].code.Equals(code, StringComparison.CurrentCultureIgnoreCase))
				{
					xitem = items[i];
					return true;
				}
			}

			return false;
		}

		public string CreateUniqueCode()
		{
			string code = "";
			// Tries G0001 through G3999 in order and returns the first code no group uses, so gaps
			// left by removed groups are reused. Each candidate rescans the whole list, and a
			// stored "g0002" counts as taken.
			for (int i = 1; i < 4000; i++)
			{
				code = "G" + string.Format("{0:0000}", i);
				bool codeExists = false;

				for (int a = 0; a < items.Count; a++)
				{
					if (items[a].code.Equals(code, StringComparison.OrdinalIgnoreCase))
					{
						codeExists = true;
						break;
					}
				}

				if (!codeExists)
					return code;
			}

			//Use GUID
			code = Guid.NewGuid().ToString();
			return code;
		}
	}
}
