/*
 * Holds the rows of a simple query result and turns them into JSON or XML strings through the
 * shared Serialize helpers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace galrarix.Query.DataSimple
{
	[Serializable()]
	[XmlType(Namespace = "Query.DataSimple", TypeName = "QueryDataRowList")]
	[DataContract()]
	public class RowList
	{
		/// <summary>
		/// Each row is a repeated "Row" element with no wrapper element.
		/// </summary>
		[XmlElement("Row")]
		[DataMember()]
		public List<RowItem> items = new List<RowItem>();

		public RowList()
		{
		}
		
		public void Add(RowItem rowItem)
		{
			// No null or duplicate check is made, so rows are kept exactly in the order added.
			items.Add(rowItem);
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
