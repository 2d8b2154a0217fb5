/*
 * Holds one search entry: the matched item, its parent, their descriptions and icon keys, the
 * matched contents, and the edit type that applies. The two constructors differ only in the second
 * constructor's extra item2 value.
 */
using System;

namespace galrarix.Schema.Search
{
	public class Item
	{

		/// <summary>
		/// Each instance gets a new ID, which List.FindID and List.Remove(Guid) use to locate it.
		/// </summary>
		public Guid ID = Guid.NewGuid();
		public Main.FieldID fieldID;
		/// <summary>
		/// Defaults to String, but both constructors overwrite it with the value passed in.
		/// </summary>
		public Main.EditType editType = Main.EditType.String;
		public object parent;
		public string parentDescription = "";
		public string parentIconKey = "";
		public object item;
		public object item2;
		public string itemIconKey = "";
		public string itemDescription = "";
		public string contents = "";
		/// <summary>
		/// Neither constructor sets this, so every new entry starts enabled.
		/// </summary>
		public bool enabled = true;

		public Item(Main.FieldID fieldID ,Main.EditType editType , object parent,string parentDescription, string parentIconKey, object item, string itemDescription, string contents)
		{
			this.fieldID = fieldID;
			this.editType = editType;
			this.parent = parent;
			this.parentDescription = parentDescription;
			this.parentIconKey = parentIconKey;
			this.item = item;
			this.itemDescription = itemDescription;
			this.contents = contents;
		}
		public Item(Main.FieldID fieldID, Main.EditType editType , object parent, string parentDescription, string parentIconKey, object item, object item2, string itemDescription, string contents)
		{
			this.fieldID = fieldID;
			this.editType = editType;
			this.parent = parent;
			this.parentDescription = parentDescription;
			this.parentIconKey = parentIconKey;
			this.item = item;
			this.item2 = item2;
			this.itemDescription = itemDescription;
			this.contents = contents;
		}
	}
}
