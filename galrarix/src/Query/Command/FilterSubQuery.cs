/*
 * Holds the subquery a filter refers to; queryItem starts as a new Item, so it is not null after
 * construction.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Command {
	/// <summary>The Filter Subquery definition (within the filter's attribute section)</summary>
	[Serializable()]
	[XmlType (Namespace = "Query.Filter", TypeName = "QueryFilterSubQuery")]
	public class FilterSubQuery {

		public Item queryItem = new Item();

		public FilterSubQuery() {
		}

	}

}
