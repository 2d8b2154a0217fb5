/*
 * Pairs an include-file Item with the name of one entry in its archive. TreeNodeSet tags each
 * child node of a multi-entry .rdl.zip with one of these. Each instance gets a new ID.
 */
namespace galrarix.Schema.IncludeFile
{
	using System;
	using galrarix.Library.SerializeFast;
	using System.Xml.Serialization;
	using galrarix.Library;

	[Serializable]
	[XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileItemSub")]
	public class ItemSub
	{
		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		public Schema.IncludeFile.Item item;
		[XmlAttribute] public string subFileName = "";

		public ItemSub() {  }

		public ItemSub(Schema.IncludeFile.Item item, string subFileName)
		{
			this.item = item;
			this.subFileName = subFileName;
		}
	}
}
