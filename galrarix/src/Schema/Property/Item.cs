/*
 * Models one configurable property: its code, data type, visibility and protection flags,
 * localized group, description and comment texts, a validation rule, and a stored value with its
 * default. When encrypt is set, the value and valueDefault accessors encrypt and decrypt through
 * TripleDES, keyed by "PV" or "PD" plus the ID. valueRaw and valueRawDefault hold the stored form
 * that both serializers persist. Because the key includes ID, stored values decrypt only under the
 * ID they were written with, and encrypt must be set before values are assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Schema.Dictionary;
using galrarix.Schema.Product;
using galrarix.Schema.Table;

namespace galrarix.Schema.Property;

[Serializable]
[XmlType("PropertyItem", Namespace = "Schema.Property")]
public class Item : IComparable<Item>, galrarix.Library.SerializeFast.INxSerializable
{
	[XmlAttribute]
	public Guid ID = Guid.NewGuid();

	[XmlAttribute]
	public string code = "";

	[XmlAttribute]
	public DataType dataType;

	[XmlAttribute]
	public bool protect;

	[XmlAttribute]
	public bool encrypt;

	[XmlAttribute]
	public bool visible = true;

	[XmlIgnore]
	public bool isExtension;

	public Description group = new Description();

	public Description description = new Description();

	public Description comment = new Description();

	public ValidationCategory validationCategory;

	[XmlIgnore]
	public List parent;

	public string validationExpression = "";

	public Description validationErrorMessage = new Description();

	/// <summary>
	/// Holds encrypted text when encrypt is set and the plain object otherwise; assign through
	/// value unless the data is already in stored form.
	/// </summary>
	public object valueRaw = "";

	public object valueRawDefault = "";

	public const short fixedID = 529;

	[XmlIgnore]
	public object value
	{
		// A failed decryption resets valueRaw to the encrypted default, when there is one, and
		// rethrows with the property code, so a later read returns the default.
		get
		{
			if (encrypt)
			{
				try
				{
					return galrarix.Library.Data.DecryptTripleDES("PV" + ID.ToString(), galrarix.Library.Strings.FormatObject(valueRaw));
				}
				catch (Exception ex)
				{
					if (valueDefault != null)
					{
						valueRaw = galrarix.Library.Data.EncryptTripleDES("PV" + ID.ToString(), galrarix.Library.Strings.FormatObject(valueDefault));
					}
					throw new Exception("Invalid encryption data found on property key '" + code + "'\r\n" + ex.Message);
				}
			}
			return valueRaw;
		}
		set
		{
			if (encrypt)
			{
				// The value passes through FormatObject first, so an encrypted property stores its
				// text form rather than the object itself.
				valueRaw = galrarix.Library.Data.EncryptTripleDES("PV" + ID.ToString(), galrarix.Library.Strings.FormatObject(value));
			}
			else
			{
				valueRaw = value;
			}
		}
	}

	[XmlIgnore]
	public object valueDefault
	{
		get
		{
			if (encrypt)
			{
				try
				{
					return galrarix.Library.Data.DecryptTripleDES("PD" + ID.ToString(), galrarix.Library.Strings.FormatObject(valueRawDefault));
				}
				catch (Exception ex)
				{
					// For the default, a failure resets the stored form to an encrypted empty
					// string before rethrowing.
					valueRawDefault = galrarix.Library.Data.EncryptTripleDES("PD" + ID.ToString(), "");
					throw new Exception("Invalid encryption data found on property key '" + code + "'\r\n" + ex.Message);
				}
			}
			return valueRawDefault;
		}
		set
		{
			if (encrypt)
			{
				valueRawDefault = galrarix.Library.Data.EncryptTripleDES("PD" + ID.ToString(), galrarix.Library.Strings.FormatObject(value));
			}
			else
			{
				valueRawDefault = value;
			}
		}
	}

	[XmlIgnore]
	public string descriptionPropertyGrid
	{
		get
		{
			string text = description.getText().Trim();
			if (text.Length == 0)
			{
				text = code;
			}
			return text;
		}
	}

	/// <summary>
	/// Text comes from the localized description, or from the default one when there is no
	/// localization, and falls back to code. With localization, the first {_Dictionary.Code. block
	/// found is replaced by its localized text, and any non-empty text found for the description's
	/// dictionaryID then replaces the whole result.
	/// </summary>
	public string DescriptionPropertyGridGet(galrarix.Localization localization)
	{
		string text = "";
		if (localization == null)
		{
			text = description.getText().Trim();
		}
		else
		{
			text = description.getText(localization._languageCode).Trim();
		}
		if (text.Length == 0)
		{
			text = code;
		}
		if (localization != null && text.Contains("{_Dictionary.Code.") && galrarix.Library.Strings.FindBlock("{_Dictionary.Code.", "}", ref text, out var endBlock, out var block))
		{
			string text2 = localization.GetText(block);
			text = text.Replace(endBlock, text2);
		}
		if (localization != null)
		{
			string textBasedOnGUID = localization.GetTextBasedOnGUID(description.dictionaryID);
			if (textBasedOnGUID.Length > 0)
			{
				text = textBasedOnGUID;
			}
		}
		return text;
	}

	public Item()
	{
	}

	public Item(string code, string description, object valueDefault, string comment)
	{
		this.code = code;
		this.description.xntext = description;
		this.comment.xntext = comment;
		dataType = DataType.String;
		protect = false;
		encrypt = false;
		value = valueDefault;
		this.valueDefault = valueDefault;
	}

	public Item(string code, string description, object valueDefault, string comment, bool encrypt, bool protect, DataType dataType)
	{
		this.code = code;
		this.description.xntext = description;
		this.comment.xntext = comment;
		this.protect = protect;
		// The flags are set before the value assignments so that the value setters already see
		// encrypt.
		this.encrypt = encrypt;
		this.dataType = dataType;
		value = valueDefault;
		this.valueDefault = valueDefault;
	}

	public Item(string group, string code, string description, object valueDefault, string comment, bool encrypt, bool protect, DataType dataType)
	{
		this.group.xntext = group;
		this.code = code;
		this.description.xntext = description;
		this.comment.xntext = comment;
		this.protect = protect;
		this.encrypt = encrypt;
		this.dataType = dataType;
		value = valueDefault;
		this.valueDefault = valueDefault;
	}

	/// <summary>
	/// Field order must match Deserialize exactly; isExtension and parent are not written, and
	/// values go out in their stored form.
	/// </summary>
	void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
	{
		w.WriteObject(ID);
		w.WriteObject(code);
		w.WriteObject(dataType);
		w.WriteObject(protect);
		w.WriteObject(encrypt);
		w.WriteObject(visible);
		w.WriteObject(group);
		w.WriteObject(description);
		w.WriteObject(comment);
		w.WriteObject(validationCategory);
		w.WriteObject(validationExpression);
		w.WriteObject(validationErrorMessage);
		w.WriteObject(valueRaw);
		w.WriteObject(valueRawDefault);
	}

	void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
	{
		ID = (Guid)r.ReadObject();
		code = (string)r.ReadObject();
		dataType = (DataType)r.ReadObject();
		protect = (bool)r.ReadObject();
		encrypt = (bool)r.ReadObject();
		visible = (bool)r.ReadObject();
		group = (Description)r.ReadObject();
		description = (Description)r.ReadObject();
		comment = (Description)r.ReadObject();
		validationCategory = (ValidationCategory)r.ReadObject();
		validationExpression = (string)r.ReadObject();
		validationErrorMessage = (Description)r.ReadObject();
		valueRaw = r.ReadObject();
		valueRawDefault = r.ReadObject();
	}

	public int CompareTo(Item other)
	{
		return code.CompareTo(other.code);
	}

	/// <summary>
	/// Date and DateTime both map to DateTime, and every other type, including any not listed, maps
	/// to string.
	/// </summary>
	public Type GetDotNetDataType()
	{
		switch (dataType)
		{
		case DataType.String:
			return typeof(string);
		case DataType.Integer:
			return typeof(int);
		case DataType.Decimal:
			return typeof(decimal);
		case DataType.Boolean:
			return typeof(bool);
		case DataType.Date:
			return typeof(DateTime);
		case DataType.DateTime:
			return typeof(DateTime);
		case DataType.ServerName:
			return typeof(string);
		case DataType.Folder:
			return typeof(string);
		case DataType.FileName:
			return typeof(string);
		case DataType.DataSourceName:
			return typeof(string);
		default:
			return typeof(string);
		}
	}

	public void TreeNodeSet(TreeNode node)
	{
		try
		{
			if (!visible)
			{
				node.ForeColor = System.Drawing.Color.Gray;
			}
			else
			{
				node.ForeColor = System.Drawing.Color.Black;
			}
			// The texts resync against parent.parent, and any failure there, such as a missing
			// parent, is ignored so the node is still labelled.
			try
			{
				description.Sync(parent.parent);
				comment.Sync(parent.parent);
				group.Sync(parent.parent);
			}
			catch
			{
			}
			node.Text = code + " / " + description.getText();
			node.ImageKey = "Property";
			node.SelectedImageKey = node.ImageKey;
			node.StateImageKey = node.ImageKey;
			if (isExtension)
			{
				galrarix.Library.Misc.ExtensionNodeSet(node);
			}
			node.Tag = this;
		}
		catch (Exception xe)
		{
			Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, xe.Message);
		}
	}
}
