/*
 * Holds one text for one language code. It can be saved as XML attributes or through the fast
 * binary interface.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Schema.Dictionary;

[Serializable]
[XmlType("DictionaryItemTranslations", Namespace = "Schema.Dictionary")]
public class ItemTranslations : galrarix.Library.SerializeFast.INxSerializable
{
	[XmlAttribute]
	public string languageCode;

	/// <summary>
	/// Defaults to empty, while languageCode starts null until it is set.
	/// </summary>
	[XmlAttribute]
	public string text = "";

	public const short fixedID = 3347;

	public ItemTranslations()
	{
	}

	public ItemTranslations(string languageCode, string text)
	{
		this.languageCode = languageCode;
		this.text = text;
	}

	/// <summary>
	/// Writes languageCode then text; Deserialize reads them in that same order, so the two methods
	/// must change together.
	/// </summary>
	void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
	{
		w.WriteObject(languageCode);
		w.WriteObject(text);
	}

	void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
	{
		languageCode = (string)r.ReadObject();
		text = (string)r.ReadObject();
	}
}
