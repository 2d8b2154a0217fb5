/*
 * Holds a product's dictionary: the items with their codes, texts and translations, plus the
 * languages those translations cover. Lookups scan items by ID, code or text. FindCode also
 * remembers its last scanned hit in _lastFindIndex and, on long lists, probes by sort order before
 * falling back to a full scan. AutoGenerateKey turns a description's literal text into a link to
 * an existing or newly created item, and GenerateKeysTables applies it to every table and field
 * description. MergeCustomDictionary folds in another list and then resyncs the product held in
 * parent, which Sync sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema.Table;

namespace galrarix.Schema.Dictionary;

[Serializable]
[XmlType("DictionaryList", Namespace = "Schema.Dictionary")]
public class List : galrarix.Library.SerializeFast.INxSerializable
{
	[XmlAttribute]
	public Guid ID = Guid.NewGuid();

	[XmlIgnore]
	public Product.Item parent;

	[XmlIgnore]
	[NonSerialized]
	public galrarix.Library.Resolver resolver;

	[XmlElement("DictionaryItem")]
	public List<Item> items = new List<Item>();

	[XmlElement("DictionaryLanguageItem")]
	public List<LanguageItem> languages = new List<LanguageItem>();

	/// <summary>
	/// Index of the item that FindCode's last forward or full scan matched, or -1. The next call
	/// checks it first, guarded by bounds and a code comparison, because edits to items do not
	/// reset it.
	/// </summary>
	private int _lastFindIndex = -1;

	public const short fixedID = 3344;

	[XmlIgnore]
	public Item this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			items[index] = value;
		}
	}

	/// <summary>
	/// Joins codes in list order with commas and no spaces, for example "en,fr", or returns an
	/// empty string when there are no languages; CreateDictionaryExportObject splits its argument
	/// on the same separator.
	/// </summary>
	public string ActiveLanguageCodeListGet()
	{
		string codeList = "";
		foreach (LanguageItem language in languages)
		{
			if (codeList.Length > 0)
			{
				codeList += ",";
			}
			codeList += language.code;
		}
		return codeList;
	}

	public LanguageItem ActiveLanguageFind(string code)
	{
		foreach (LanguageItem language in languages)
		{
			if (language.code.Equals(code, StringComparison.OrdinalIgnoreCase))
			{
				return language;
			}
		}
		return null;
	}

	public bool FindLanguageExists(string code)
	{
		foreach (LanguageItem language in languages)
		{
			if (language.code.Equals(code, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Binds each type to its binary type ID; the IDs given to List and Item equal their fixedID
	/// constants.
	/// </summary>
	public static void SerializeFastRegister()
	{
		galrarix.Library.Serialize.Register(typeof(List), 3344);
		galrarix.Library.Serialize.Register(typeof(Item), 3346);
		galrarix.Library.Serialize.Register(typeof(LanguageItem), 3345);
		galrarix.Library.Serialize.Register(typeof(ItemTranslations), 3347);
	}

	/// <summary>
	/// Writes ID, language count, each language, item count and each item; Deserialize reads them
	/// in the same order and replaces both lists rather than appending to them.
	/// </summary>
	void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
	{
		w.WriteObject(ID);
		w.WriteObject(languages.Count);
		for (int i = 0; i < languages.Count; i++)
		{
			w.WriteObject(languages[i]);
		}
		w.WriteObject(items.Count);
		for (int j = 0; j < items.Count; j++)
		{
			w.WriteObject(items[j]);
		}
	}

	void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
	{
		ID = (Guid)r.ReadObject();
		int count = (int)r.ReadObject();
		languages = new List<LanguageItem>();
		for (int i = 0; i < count; i++)
		{
			languages.Add((LanguageItem)r.ReadObject());
		}
		count = (int)r.ReadObject();
		items = new List<Item>();
		for (int j = 0; j < count; j++)
		{
			items.Add((Item)r.ReadObject());
		}
	}

	public void Add(Item xitem)
	{
		items.Add(xitem);
	}

	public bool FindID(Guid ID)
	{
		foreach (Item item in items)
		{
			if (item.ID.Equals(ID))
			{
				return true;
			}
		}
		return false;
	}

	public bool FindID(Guid ID, out Item xitem)
	{
		foreach (Item item in items)
		{
			if (item.ID.Equals(ID))
			{
				xitem = item;
				return true;
			}
		}
		xitem = null;
		return false;
	}

	/// <summary>
	/// Matches are case-insensitive, so a result above 1 means the code is duplicated apart from
	/// case.
	/// </summary>
	public int FindCodeExistsCount(string code)
	{
		int count = 0;
		foreach (Item item in items)
		{
			if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The first pass compares trimmed item texts with text as given. Only when that fails and text
	/// ends in a newline, carriage return or tab is text passed through MidZ over its first Length
	/// - 1 characters, trimmed and compared again.
	/// </summary>
	public bool FindTextExists(string text, out string code)
	{
		code = "";
		foreach (Item item in items)
		{
			if (item.text.Trim().Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				code = item.code;
				return true;
			}
		}
		if (text.EndsWith("\n") || text.EndsWith("\r") || text.EndsWith("\t"))
		{
			text = galrarix.Library.Strings.MidZ(text, 0, text.Length - 1).Trim();
			foreach (Item item in items)
			{
				if (item.text.Trim().Equals(text, StringComparison.OrdinalIgnoreCase))
				{
					code = item.code;
					return true;
				}
			}
		}
		return false;
	}

	public bool FindTextExists(string text, out Item xItem)
	{
		xItem = null;
		foreach (Item item in items)
		{
			if (item.text.Trim().Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				xItem = item;
				return true;
			}
		}
		if (text.EndsWith("\n") || text.EndsWith("\r") || text.EndsWith("\t"))
		{
			text = galrarix.Library.Strings.MidZ(text, 0, text.Length - 1).Trim();
			foreach (Item item in items)
			{
				if (item.text.Trim().Equals(text, StringComparison.OrdinalIgnoreCase))
				{
					xItem = item;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Null or empty codes are never found. The cached index and the sorted-order probe compare
	/// case-sensitively; anything they miss falls through to a full case-insensitive scan, and an
	/// exception during that scan yields false.
	/// </summary>
	public bool FindCode(string code, out Item xitem)
	{
		if (code == null || code.Length == 0)
		{
			xitem = null;
			return false;
		}
		int lastIndex = _lastFindIndex;
		if (lastIndex >= 0 && lastIndex < items.Count && items[lastIndex].code.Equals(code))
		{
			xitem = items[lastIndex];
			return true;
		}
		// Above 200 items the search relies on items being ordered by code. It probes the middle,
		// walks toward the code in steps of count/2/30 but at least 20 for up to 30 steps, then
		// scans forward. With 1000 items the probe is 500 and the step of 16 is raised to 20; a
		// smaller code tries 480, 460 and so on, until an item sorts before the code or index 0 is
		// reached.
		if (items.Count > 200)
		{
			int probeIndex = items.Count / 2;
			int comparison = code.CompareTo(items[probeIndex].code);
			if (comparison == 0)
			{
				xitem = items[probeIndex];
				return true;
			}
			int step = probeIndex / 30;
			if (step < 20)
			{
				step = 20;
			}
			if (comparison < 0)
			{
				for (int i = 1; i < 31; i++)
				{
					probeIndex -= step;
					if (probeIndex < 0)
					{
						probeIndex = 0;
					}
					comparison = code.CompareTo(items[probeIndex].code);
					if (comparison == 0)
					{
						xitem = items[probeIndex];
						return true;
					}
					if (comparison > 0 || probeIndex == 0)
					{
						break;
					}
				}
			}
			else
			{
				for (int j = 1; j < 31; j++)
				{
					probeIndex += step;
					if (probeIndex > items.Count - 1)
					{
						probeIndex = items.Count - 1;
					}
					comparison = code.CompareTo(items[probeIndex].code);
					if (comparison == 0)
					{
						xitem = items[probeIndex];
						return true;
					}
					// Once the walk passes the code or hits the end, it steps back once so the
					// forward scan starts before the overshoot: with 1000 items, overshooting at
					// 580 restarts the scan at 560.
					if (comparison < 0 || probeIndex == items.Count - 1)
					{
						probeIndex -= step;
						if (probeIndex >= 0)
						{
							break;
						}
						probeIndex = 0;
						break;
					}
				}
			}
			// Only this forward scan and the full scan below update the cache; a hit on the cached
			// index or the middle probe leaves it unchanged.
			if (probeIndex >= 0 && probeIndex < items.Count)
			{
				for (int k = probeIndex; k < items.Count; k++)
				{
					if (items[k].code.Equals(code))
					{
						xitem = items[k];
						_lastFindIndex = k;
						return true;
					}
				}
			}
		}
		try
		{
			for (int l = 0; l < items.Count; l++)
			{
				if (items[l].code.Equals(code, StringComparison.OrdinalIgnoreCase))
				{
					xitem = items[l];
					_lastFindIndex = l;
					return true;
				}
			}
		}
		catch
		{
		}
		xitem = null;
		return false;
	}

	/// <summary>
	/// Unlike FindTextExists, this compares untrimmed item text case-insensitively; AutoGenerateKey
	/// uses this exact match.
	/// </summary>
	public bool FindText(string text, out Item xitem)
	{
		foreach (Item item in items)
		{
			if (item.text.Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				xitem = item;
				return true;
			}
		}
		xitem = null;
		return false;
	}

	/// <summary>
	/// Returning immediately after the removal keeps the foreach from advancing over the changed
	/// list, which would throw.
	/// </summary>
	public bool Remove(Guid ID)
	{
		foreach (Item item in items)
		{
			if (item.ID.Equals(ID))
			{
				items.Remove(item);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a detached List with a new ID and no parent. Languages follow the order of the comma
	/// list, are matched case-insensitively and are kept only if this list has them, so " fr" in
	/// "en, fr" is skipped. Items without a translation list are left out. Every other item is
	/// copied with its ID, code and text and keeps translations only for the chosen languages, so
	/// an item may be exported with translations null.
	/// </summary>
	public List CreateDictionaryExportObject(string saveList)
	{
		List list = new List();
		string[] languageCodes = saveList.Split(new char[1] { ',' });
		foreach (string languageCode in languageCodes)
		{
			foreach (LanguageItem language in languages)
			{
				if (language.code.Equals(languageCode, StringComparison.OrdinalIgnoreCase))
				{
					list.languages.Add(new LanguageItem(language.code, language.text));
					break;
				}
			}
		}
		foreach (Item item in items)
		{
			if (item.translations == null)
			{
				continue;
			}
			Item copy = new Item();
			copy.code = item.code;
			copy.ID = item.ID;
			copy.text = item.text;
			foreach (ItemTranslations translation in item.translations)
			{
				foreach (LanguageItem listLanguage in list.languages)
				{
					if (translation.languageCode.Equals(listLanguage.code, StringComparison.OrdinalIgnoreCase))
					{
						if (copy.translations == null)
						{
							copy.translations = new List<ItemTranslations>();
						}
						copy.translations.Add(new ItemTranslations(listLanguage.code, translation.text));
						break;
					}
				}
			}
			list.Add(copy);
		}
		return list;
	}

	/// <summary>
	/// Returns the number of changes: each new item, plus each translation that is added or whose
	/// text differs ordinally. Null or empty input returns 0 before any language is merged. An
	/// exception outside the per-item handler, including one from the resync, also returns 0 even
	/// though items may already have changed.
	/// </summary>
	public int MergeCustomDictionary(List newDictList)
	{
		try
		{
			int changeCount = 0;
			if (newDictList == null)
			{
				return 0;
			}
			if (newDictList.items == null)
			{
				return 0;
			}
			if (newDictList.items.Count == 0)
			{
				return 0;
			}
			foreach (LanguageItem language in newDictList.languages)
			{
				bool known = false;
				foreach (LanguageItem existing in languages)
				{
					if (language.code.Equals(existing.code, StringComparison.OrdinalIgnoreCase))
					{
						known = true;
						break;
					}
				}
				if (!known)
				{
					languages.Add(new LanguageItem(language.code, language.text));
				}
			}
			foreach (Item item in newDictList.items)
			{
				try
				{
					// Matching is by code first, then by ID. If the code match carries a different
					// ID, an item with the incoming ID takes precedence, and the code match is
					// used only when no item has that ID.
					FindCode(item.code, out var xitem);
					if (xitem == null)
					{
						FindID(item.ID, out xitem);
					}
					if (xitem != null && !xitem.ID.Equals(item.ID))
					{
						FindID(item.ID, out xitem);
						if (xitem == null)
						{
							FindCode(item.code, out xitem);
						}
					}
					if (xitem == null)
					{
						// A key the model does not hold yet comes in whole, with its text and translations.
						Add(item);
						changeCount++;
						continue;
					}
					// Only languages declared by the incoming list are merged, and the matched
					// item's own text is never updated; a failure on one item is swallowed so the
					// remaining items still merge.
					foreach (LanguageItem dictLanguage in newDictList.languages)
					{
						ItemTranslations existingTranslation = xitem.Find(dictLanguage.code);
						ItemTranslations newTranslation = item.Find(dictLanguage.code);
						if (newTranslation != null)
						{
							if (existingTranslation == null)
							{
								if (xitem.translations == null)
								{
									xitem.translations = new List<ItemTranslations>();
								}
								xitem.translations.Add(new ItemTranslations(dictLanguage.code, newTranslation.text));
								changeCount++;
							}
							else if (!existingTranslation.text.Equals(newTranslation.text))
							{
								changeCount++;
								existingTranslation.text = newTranslation.text;
							}
						}
					}
				}
				catch
				{
				}
			}
			if (changeCount > 0)
			{
				Sync(parent);
				if (parent.table != null)
				{
					parent.table.Sync(parent, true);
				}
			}
			return changeCount;
		}
		catch
		{
			return 0;
		}
	}

	/// <summary>
	/// The file name is appended with no separator, so directory must end in one: "out/" gives
	/// "out/_dictionary.xml".
	/// </summary>
	public void SerializeWrite(string directory)
	{
		galrarix.Library.Serialize.XmlFileWrite(directory + "_dictionary.xml", this);
	}

	public void SerializeWrite(string pathOrDirectory, bool isPath)
	{
		if (isPath)
		{
			galrarix.Library.Serialize.XmlFileWrite(pathOrDirectory, this);
		}
		else
		{
			galrarix.Library.Serialize.XmlFileWrite(pathOrDirectory + "_dictionary.xml", this);
		}
	}

	/// <summary>
	/// Returns a new List and leaves this one unchanged; parent and resolver are not stored in the
	/// XML, so the caller must set parent, for example through Sync.
	/// </summary>
	public List SerializeRead(string directory)
	{
		return (List)galrarix.Library.Serialize.XmlFileRead(directory + "_dictionary.xml", typeof(List));
	}

	public List SerializeRead(string pathOrDirectory, bool isPath)
	{
		if (isPath)
		{
			return (List)galrarix.Library.Serialize.XmlFileRead(pathOrDirectory, typeof(List));
		}
		return (List)galrarix.Library.Serialize.XmlFileRead(pathOrDirectory + "_dictionary.xml", typeof(List));
	}

	public void Sync(Product.Item productItem)
	{
		try
		{
			parent = productItem;
			productItem.description.Sync(productItem);
		}
		catch (Exception xe)
		{
			galrarix.Debug.Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, xe.Message);
		}
	}

	/// <summary>
	/// Returns true only when description ends up linked to an item, and then clears xntext so the
	/// text lives in the dictionary. Empty text keeps a link whose IDs match, writes an error note
	/// when they differ, and otherwise clears the link. Whitespace-only text, expression markers
	/// and numbers also clear it, while text noting a broken link is left untouched.
	/// </summary>
	public bool AutoGenerateKey(Description description)
	{
		if (description.xntext.Length == 0)
		{
			if (description.dictionary != null)
			{
				if (description.dictionaryID.Equals(description.dictionary.ID))
				{
					return false;
				}
				description.xntext = "ERROR dictionary ID's are out of sync";
			}
			description.dictionaryID = Guid.Empty;
			description.dictionary = null;
			return false;
		}
		string text = description.xntext.TrimEnd();
		if (text.Length == 0)
		{
			description.dictionaryID = Guid.Empty;
			description.dictionary = null;
			return false;
		}
		if (text.Contains("{") && (text.Contains("{_") || text.Contains("{=") || text.Contains("{?")))
		{
			description.dictionaryID = Guid.Empty;
			description.dictionary = null;
			return false;
		}
		if (text.Contains("broken") && text.Contains("broken dictionary link"))
		{
			return false;
		}
		if (galrarix.Library.Data.IsInteger(text) || galrarix.Library.Data.IsDecimal(text))
		{
			description.dictionaryID = Guid.Empty;
			description.dictionary = null;
			return false;
		}
		// Only an unlinked description may reuse an item with the same text; a description that is
		// already linked but still carries text always gets a new item.
		if (description.dictionary == null && FindText(text, out var xitem))
		{
			description.dictionaryID = xitem.ID;
			description.dictionary = xitem;
			description.xntext = "";
			return true;
		}
		xitem = new Item();
		string codeText = text;
		// Filler words are removed together with their surrounding spaces, so "Date and time"
		// becomes "Datetime" before it is passed to CodeCreateUnique.
		codeText = codeText.Replace(" a ", "");
		codeText = codeText.Replace(" an ", "");
		codeText = codeText.Replace(" of ", "");
		codeText = codeText.Replace(" or ", "");
		codeText = codeText.Replace(" and ", "");
		codeText = codeText.Replace(" the ", "");
		codeText = codeText.Replace("The ", "");
		xitem.code = galrarix.Library.Strings.CodeCreateUnique("", codeText, 15);
		// If the generated code is already taken, it is generated again with every existing code
		// passed in bracketed form, as in "[A][B]".
		if (FindCode(xitem.code, out var _))
		{
			string suppliedList = "";
			foreach (Item item in items)
			{
				suppliedList = suppliedList + "[" + item.code + "]";
			}
			xitem.code = galrarix.Library.Strings.CodeCreateUnique(suppliedList, codeText, 15);
		}
		// This reads parent, so Sync must have set it before a new item is created.
		xitem.isExtension = parent.IsExtension();
		xitem.text = text;
		description.dictionaryID = xitem.ID;
		description.dictionary = xitem;
		description.xntext = "";
		Add(xitem);
		return true;
	}

	/// <summary>
	/// An exception stops this table's remaining fields but is only logged; GenerateKeysTables
	/// still moves on to the next table because each call has its own handler.
	/// </summary>
	public void GenerateKeysTableItem(galrarix.Schema.Table.Item tableItem)
	{
		try
		{
			if (tableItem == null)
			{
				return;
			}
			AutoGenerateKey(tableItem.description);
			foreach (galrarix.Schema.Field.Item item in tableItem.field.items)
			{
				AutoGenerateKey(item.description);
			}
		}
		catch (Exception xe)
		{
			galrarix.Debug.Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, xe.Message);
		}
	}

	public void GenerateKeysTables(galrarix.Schema.Table.List tableList)
	{
		try
		{
			if (tableList == null)
			{
				return;
			}
			foreach (galrarix.Schema.Table.Item tableItem in tableList.items)
			{
				GenerateKeysTableItem(tableItem);
			}
		}
		catch (Exception xe)
		{
			galrarix.Debug.Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, xe.Message);
		}
	}
}
