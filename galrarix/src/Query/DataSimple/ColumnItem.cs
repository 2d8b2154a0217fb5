/*
 * Describes one column of a simple query result: caption and header text, a unique code, data type
 * and base family, a total setting, visibility, an output format and a free attribute string. The
 * fields carry attributes for both XmlSerializer and DataContract serialization. ConvertToJson and
 * ConvertToXml hand the whole object to the library's Serialize helpers.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;

namespace galrarix.Query.DataSimple
{
	[Serializable()]
	[XmlType(Namespace = "Query.DataSimple", TypeName = "QueryDataColumnItem")]
	[DataContract()]
	public class ColumnItem
	{
		[XmlAttribute("caption")]
		[DataMember()]
		public string caption = "";
		[XmlAttribute("header")]
		[DataMember()]
		public string header = "";
		[XmlAttribute("uniqueCode")]
		[DataMember()]
		public string uniqueCode = "";
		[XmlAttribute("dataType")]
		[DataMember()]
		public Schema.Field.CalDataType dataType = default;
		[XmlAttribute("dataTypeBase")]
		[DataMember()]
		public Schema.Field.CalDataTypeBase dataTypeBase = default;
		[XmlAttribute("total")]
		[DataMember()]
		public Schema.Field.OutputShowTotal showTotal = default;
		[XmlAttribute("hidden")]
		[DataMember()]
		public bool hidden = default;
		/// <summary>
		/// Because format has no XmlAttribute, XmlSerializer writes it as a child element rather
		/// than as an attribute.
		/// </summary>
		[DataMember()]
		public Command.OutputFormat format = default;
		[XmlAttribute("attr")]
		[DataMember()]
		public string attr = "";

		public ColumnItem()
		{
		}

		/// <summary>
		/// Short form for a text column; dataType and dataTypeBase are both set to String so the
		/// pair agrees, and header stays empty.
		/// </summary>
		public ColumnItem(string caption, string uniqueCode)
		{
			this.caption = caption;
			this.uniqueCode = uniqueCode;
			this.dataType = Schema.Field.CalDataType.String;
			this.dataTypeBase = Schema.Field.CalDataTypeBase.String;
		}

		/// <summary>
		/// The caller supplies dataType and dataTypeBase separately and nothing here checks that
		/// they agree; Library.Types.GetDataTypeBase gives the base that matches a type.
		/// </summary>
		public ColumnItem(string header, string caption, Schema.Field.CalDataType dataType, Schema.Field.CalDataTypeBase dataTypeBase, string uniqueCode)
		{
			this.header = header;
			this.caption = caption;
			this.uniqueCode = uniqueCode;
			this.dataType = dataType;
			this.dataTypeBase = dataTypeBase;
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
