/*
 * Keeps a list of period items with index access, add, remove and case-insensitive lookup by
 * codeUnique. The whole list can be loaded or saved as XML from files or strings, and loaded from
 * http or https URLs. Clone copies the list by writing it to an XML string and reading it back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using galrarix.Library;
using Newtonsoft.Json;

namespace galrarix.Query.Periods
{
	[Serializable()]
	[XmlType(Namespace = "Query", TypeName = "QueryPeriodsList")]
	public class List
	{
		/// <summary>
		/// XmlIgnore and JsonIgnore keep the indexer out of both serializers; the items field is
		/// what gets written.
		/// </summary>
		[XmlIgnore]
        [JsonIgnore]
        public Item this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}


		public List<Item> items = new List<Item>();
		public List()
		{
		}


		public void Add(Item item)
		{
			items.Add(item);
		}

		public void Remove(Item item)
		{
			items.Remove(item);
		}

		/// <summary>
		/// Linear, case-insensitive search on codeUnique that returns the first match, or null when
		/// nothing matches or the list is empty. If the forward scan throws, a backward scan is
		/// tried, and an error there also ends in null.
		/// </summary>
		public Item Find(string codeUnique)
		{
			try
			{
				foreach (var itm in items)
				{
					if (itm.codeUnique.Equals(codeUnique, StringComparison.OrdinalIgnoreCase))
						return itm;
				}
			}
			catch
			{
				try
				{
					for (int a = items.Count - 1; a >= 0; a--)
					{
						if (items[a].codeUnique.Equals(codeUnique, StringComparison.OrdinalIgnoreCase))
							return items[a];
					}
				}
				catch
				{
				}
			}

			return null;
		}


		public List SerializeFileRead(string filename)
		{
			if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
			{
				XmlDocument xdoc = new XmlDocument();
				xdoc.XmlResolver = null;
				xdoc.Load(filename);

				// InnerXml turns the loaded document back into text so that SerializeStringRead
				// handles the deserialization, the same path as string input.
				string buffer = xdoc.InnerXml;
				return SerializeStringRead(buffer);
			}
			else
			{
				return (List)Serialize.XmlFileRead(filename, GetType());
			}
		}

		public List SerializeStringRead(string buffer)
		{
			// Returns a new list and leaves this one unchanged; an empty buffer gives an empty
			// list instead of a parse error.
			if (buffer.Length == 0)
				return new List();

			return (List)Serialize.XmlStringRead(buffer, GetType());
		}

		public void SerializeFileWrite(string filename)
		{
			galrarix.Library.Serialize.XmlFileWrite(filename, this);
		}

		public string SerializeStringWrite()
		{
			return galrarix.Library.Serialize.XmlStringWrite(this);
		}

		public List Clone()
		{
			// The XML round trip makes the clone's items new Item objects rather than references
			// shared with this list.
			return SerializeStringRead(SerializeStringWrite());
		}
	}
}
