/*
 * Holds one product's table-access record as XML-serializable data, where four strings become XML
 * attributes and tableList becomes a child element. Its methods round-trip an instance through a
 * string or a file via galrarix.Library.Serialize, and the read methods use the calling instance
 * only for its runtime type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace galrarix.Windows.Security
{
	//===========
	// ITEM
	//===========
	[Serializable]
	[XmlType( Namespace = "Schema.SiteSetup.TableAccess", TypeName = "Item" )]
	public class TableAccessItem
	{
		#region XML

		#region Attributes
		[XmlAttribute]
		public string					productCode			= "";
		[XmlAttribute]
		public string					productDescription	= "";
		[XmlAttribute]
		public string					superFieldValue		= "";
		[XmlAttribute]
		public string					version				= "";
		#endregion Attributes

		/// <summary>
		/// Without XmlAttribute, XmlSerializer writes this field as a child element of Item rather
		/// than as an attribute.
		/// </summary>
		public string					tableList			= "";

		#endregion

		#region Constructor / Destructor
		//==========
		// CONSTRUCTOR
		//==========
		public TableAccessItem()
        {
		}
		/// <summary>
		/// superFieldValue, version and tableList keep their empty-string defaults here.
		/// </summary>
		public TableAccessItem( string productCode, string productDescription )
        {
			this.productCode		= productCode;
			this.productDescription	= productDescription;
		}
		#endregion


		//==========
		// XML Serialization Methods
		//==========
		public string SerializeStringWrite()
		{
			return galrarix.Library.Serialize.XmlStringWrite( this );
		}
		//=====================================
		public TableAccessItem SerializeStringRead( string buffer )
		{
			// GetType() passes the runtime type, so a subclass instance reads its own type; the
			// result is a new object, and this instance stays unchanged.
			return (TableAccessItem)galrarix.Library.Serialize.XmlStringRead( buffer, this.GetType() );
		}
		//=====================================
		public void SerializeFileWrite( string filename )
		{
			galrarix.Library.Serialize.XmlFileWrite( filename, this );
		}
		//=====================================
		public TableAccessItem SerializeFileRead( string filename )
		{
			return (TableAccessItem)galrarix.Library.Serialize.XmlFileRead( filename, this.GetType() );
		}

	}
}
