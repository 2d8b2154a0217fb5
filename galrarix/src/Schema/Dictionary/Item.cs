/*
 * Represents one dictionary entry: a code, its default text and optional translations per
 * language, sorted by code and shown in tree nodes that carry the item as their tag. Serialize
 * writes ID, code and text, then a translation count, then plain language-code and text pairs for
 * only those translations whose text is non-empty; Deserialize reads the fields back in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Schema.Dictionary;

[Serializable]
[XmlType("DictionaryItem", Namespace = "Schema.Dictionary")]
public class Item : IComparable<Item>, galrarix.Library.SerializeFast.INxSerializable
{
	[XmlAttribute]
	public Guid ID = Guid.NewGuid();

	[XmlAttribute]
	public string code = "";

	[XmlAttribute]
	public string text = "";

	[XmlIgnore]
	public bool isExtension;

	[XmlElement("DictionaryItemTranslations")]
	public List<ItemTranslations> translations;

	public const short fixedID = 3346;

	/// <summary>
	/// Language codes match case-insensitively and the first hit wins; the result is null both when
	/// there is no translation list and when no entry matches.
	/// </summary>
	public ItemTranslations Find(string langCode)
	{
		if (translations == null)
		{
			return null;
		}
		foreach (ItemTranslations item in translations)
		{
			if (item.languageCode.Equals(langCode, StringComparison.OrdinalIgnoreCase))
			{
				return item;
			}
		}
		return null;
	}

	public int CompareTo(Item other)
	{
		return code.CompareTo(other.code);
	}

	public void TreeNodeSet(TreeNode node)
	{
		try
		{
			node.Text = code + "  /  " + text;
			node.ImageKey = "";
			node.SelectedImageKey = node.ImageKey;
			node.StateImageKey = "";
			node.Tag = this;
			if (isExtension)
			{
				galrarix.Library.Misc.ExtensionNodeSet(node);
			}
		}
		catch (Exception xe)
		{
			galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, xe.Message);
		}
	}

	void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
	{
		w.WriteObject(ID);
		w.WriteObject(code);
		w.WriteObject(text);
		if (translations == null)
		{
			w.WriteObject(0);
			return;
		}
		// The count is taken first because it must precede the pairs; with three translations of
		// which one has empty text, 2 is written followed by two pairs.
		int num = 0;
		for (int i = 0; i < translations.Count; i++)
		{
			if (translations[i].text.Length > 0)
			{
				num++;
			}
		}
		w.WriteObject(num);
		if (num == 0)
		{
			return;
		}
		for (int j = 0; j < translations.Count; j++)
		{
			if (translations[j].text.Length > 0)
			{
				w.Write(translations[j].languageCode);
				w.Write(translations[j].text);
			}
		}
	}

	void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
	{
		ID = (Guid)r.ReadObject();
		code = (string)r.ReadObject();
		text = (string)r.ReadObject();
		int num = (int)r.ReadObject();
		// A zero count leaves translations as it was, which on a freshly constructed item is null.
		if (num == 0)
		{
			return;
		}
		if (translations == null)
		{
			translations = new List<ItemTranslations>();
		}
		// Pairs are appended after any entries already in the list rather than replacing them.
		for (int i = 0; i < num; i++)
		{
			translations.Add(new ItemTranslations(r.ReadString(), r.ReadString()));
		}
	}
}
