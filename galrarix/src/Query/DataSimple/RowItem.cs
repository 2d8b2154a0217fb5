/*
 * Represents one row of a simple query result as an optional category string plus cell values kept
 * as strings, in the order Add is called.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;

namespace galrarix.Query.DataSimple
{
	[Serializable()]
	[XmlType(Namespace = "Query.DataSimple", TypeName = "QueryDataRowItem")]
	[DataContract()]
	public class RowItem
	{
		[XmlAttribute("cat")]
		[DataMember()]
		public string cat = "";
		/// <summary>
		/// Each value becomes its own Cell element, and because cells are strings, typed values
		/// have to be formatted as text before Add.
		/// </summary>
		[XmlElement("Cell")]
		[DataMember()]
		public List<string> cell = new List<string>();

		public RowItem()
		{
		}
		
		public void Add(string value)
		{
			cell.Add(value);
		}

		public string ConvertToJson()
		{
			return galrarix.Library.Serialize.JsonStringWrite(this);
		}

		public string ConvertToXml()
		{
			return galrarix.Library.Serialize.XmlStringWrite(this);
		}
	}
}
