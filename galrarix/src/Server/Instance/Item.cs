/*
 * Describes one server instance for XML serialization. The index, IdNo, code, description and
 * enabled fields are written as XML attributes, and the directory and web-channel options are
 * written as elements. Active combines these fields into a single usable check.
 */
using System;
using System.Xml.Serialization;
using galrarix.Debug;
using galrarix.Library;

namespace galrarix.Server.Instance
{
	[Serializable]
	[XmlType(Namespace = "Schema.Instance", TypeName = "InstanceItem")]
	public class Item
	{
		[XmlAttribute]
		public int index;

		[XmlAttribute]
		public string IdNo = "";

		[XmlAttribute]
		public string code = "";

		[XmlAttribute]
		public string description = "";

		[XmlAttribute]
		public bool enabled = true;

		public bool clientSettingsDirectoryOverride;

		public string clientSettingsDirectory = "";

		public string metaDataDirectory = "";

		public bool metaDataSyncBasedOnMaster = true;

		public bool webChannelUseInstanceCode = true;

		public bool webChannelUseInstanceDesc = true;

		public bool webChannelEnableApiService = true;

		public bool webChannelEnableRestService = true;

		public Item()
		{
			// IdNo is the four-character tail of a new GUID string, taken with Strings.Right. It
			// is a short random tag, and with so few characters two items can receive the same
			// one.
			IdNo = Strings.Right(Guid.NewGuid().ToString(), 4);
		}

		public Item(int index)
		{
			this.index = index;
			IdNo = Strings.Right(Guid.NewGuid().ToString(), 4);
		}

		public Item(string code, string description, bool enabled)
		{
			this.code = code;
			this.description = description;
			this.enabled = enabled;
			IdNo = Strings.Right(Guid.NewGuid().ToString(), 4);
		}

		public bool Active()
		{
			// For example, enabled with code "  " gives false after Trim. Enabled, code "A1", API
			// off and REST on gives true.
			return enabled && code.Trim().Length > 0 && (webChannelEnableApiService || webChannelEnableRestService);
		}
	}
}
