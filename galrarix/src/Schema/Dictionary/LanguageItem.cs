/*
 * Describes a language by code and display text under its own Guid. It can be saved as XML
 * attributes or in the fast binary format.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Schema.Dictionary;

[Serializable]
[XmlType("DictionaryLanguageItem", Namespace = "Schema.Dictionary")]
public class LanguageItem : galrarix.Library.SerializeFast.INxSerializable
{
	/// <summary>
	/// Every new instance gets a fresh Guid, even one created only to be loaded; loading then
	/// replaces it with the stored ID.
	/// </summary>
	[XmlAttribute]
	public Guid ID = Guid.NewGuid();

	[XmlAttribute]
	public string code = "";

	[XmlAttribute]
	public string text = "";

	public const short fixedID = 3345;

	public LanguageItem()
	{
	}

	public LanguageItem(string code, string text)
	{
		this.code = code;
		this.text = text;
	}

	/// <summary>
	/// The order ID, code, text must match Deserialize exactly.
	/// </summary>
	void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
	{
		w.WriteObject(ID);
		w.WriteObject(code);
		w.WriteObject(text);
	}

	void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
	{
		ID = (Guid)r.ReadObject();
		code = (string)r.ReadObject();
		text = (string)r.ReadObject();
	}
}
