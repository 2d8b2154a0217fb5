/*
 * Bundles a column list and a row list as one query result and moves it to and from XML files or
 * strings through the library's Serialize helpers.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace galrarix.Query.DataSimple
{
	[Serializable()]
	[XmlType(Namespace = "Query.DataSimple", TypeName = "QueryDataResults")]
	[DataContract()]
	public class Results
	{
		/// <summary>
		/// These fields have no DataMember, so DataContract serialization leaves them out;
		/// XmlSerializer still writes them as Columns and Rows elements.
		/// </summary>
		[XmlElement("Columns")]
		public ColumnList column = new ColumnList();

		[XmlElement("Rows")]
		public RowList row = new RowList();

		public Results()
		{ 
		}


		public void SerializeWriteFile(string filename)
		{
			galrarix.Library.Serialize.XmlFileWrite(filename, this);
		}

		public string SerializeWriteString()
		{
			return galrarix.Library.Serialize.XmlStringWrite(this);
		}

		/// <summary>
		/// The read methods return a newly deserialized instance and leave this one unchanged;
		/// passing GetType deserializes as the runtime type of this instance.
		/// </summary>
		public Results SerializeFileRead(string filename)
		{
			return (Results)galrarix.Library.Serialize.XmlFileRead(filename, GetType());
		}
		
		public Results SerializeReadString(string buffer)
		{
			return (Results)galrarix.Library.Serialize.XmlStringRead(buffer, GetType());
		}
	}
}
