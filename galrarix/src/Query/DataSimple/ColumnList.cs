/*
 * Holds the ordered column definitions of a simple query result and serializes them to JSON or XML
 * through the library's Serialize helpers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace galrarix.Query.DataSimple
{
	[Serializable()]
	[XmlType(Namespace = "Query.DataSimple", TypeName = "QueryDataColumnList")]
	[DataContract()]
	public class ColumnList
	{
		/// <summary>
		/// XmlElement writes each column as a repeated Column element directly under the list, with
		/// no wrapping array element.
		/// </summary>
		[XmlElement("Column")]
		[DataMember()]
		public List<ColumnItem> items = new List<ColumnItem>();

		public ColumnList()
		{
		}
		
		public void Add(ColumnItem columnItem)
		{
			items.Add(columnItem);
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
