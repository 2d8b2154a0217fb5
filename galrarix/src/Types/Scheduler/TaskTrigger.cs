/*
 * Defines the serializable trigger and parameter model for scheduled tasks. A TaskTrigger holds
 * TaskTriggerItems; each stores its kind as free text that TypeEnum, TypeGet and TypeSet map onto
 * the Type enum, and each owns a TaskParameters. TaskParameters is a keyed list of name/value
 * items written through ValueSet and read through FindValue or DecodeValue, which encrypt and
 * decode values on the way. Flagged items use a key built from the container's ID, while password-
 * or secret-like names get an "_EncryptDES:" prefix under a fixed key. That ID must therefore
 * survive serialization for encrypted values to stay readable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Scheduler {
	// ===========
	// ATTRIBUTES
	// ===========
	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskTriggerItem")]
	public class TaskTriggerItem {
		public enum Type {
			None,
			ServiceTimer,		// run every specified period of time
			WindowsEvent,		// hookup to OS events
			MessageQueue,		// hookup to MQ events
			FileSystemChange,	// hookup to folder monitoring events
			Daily,
			Weekly,
			Monthly,
			OnTime
		}

		/// <summary>
		/// Regenerated by Clone; every new instance gets a fresh value.
		/// </summary>
		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		/// <summary>
		/// Held as text so the XML stores the name; read it through TypeEnum or TypeGet.
		/// </summary>
		[XmlAttribute] public string type = "";
		[XmlAttribute] public string code = "";
		[XmlAttribute] public bool enabled = true;
		[XmlAttribute] public DateTime startOn;
		[XmlAttribute] public bool expireOnEnabled;
		[XmlAttribute] public DateTime expireOn;
		[XmlAttribute] public int delayTaskForSeconds = 0;
		[XmlAttribute] public int stopTaskIfLongerThanSeconds = 0;
		[XmlAttribute] public int repeatTaskEverySeconds = 0;
		[XmlAttribute] public string timeInterval = "";
		[XmlAttribute] public int recurEvery;
		[XmlAttribute] public string attributes = "";
		[XmlAttribute] public int processMax;
		[XmlAttribute] public bool processOut;
		[XmlAttribute] public int priority;

		/// <summary>
		/// This item's own parameters; their container ID is part of the key for their encrypted
		/// values.
		/// </summary>
		public TaskParameters parameters = new TaskParameters();

		public TaskTriggerItem() {}

		public TaskTriggerItem(string type) {
			this.type = type;
		}

		/// <summary>
		/// Case-insensitive name match over all enum values, with unknown or empty text giving
		/// None; setting stores the enum's exact name.
		/// </summary>
		[XmlIgnore]
		public Type TypeEnum {
			get {
				foreach(Type x in Enum.GetValues(typeof(Type))) {
					if(x.ToString().Equals(type, StringComparison.OrdinalIgnoreCase)) {
						return x;
					}
				}
				return Type.None;
			}
			set {
				type = value.ToString();
			}
		}

		/// <summary>
		/// Same mapping as the TypeEnum getter.
		/// </summary>
		public Type TypeGet() {
			foreach(Type x in Enum.GetValues(typeof(Type))) {
				if(x.ToString().Equals(type, StringComparison.OrdinalIgnoreCase)) {
					return x;
				}
			}
			return Type.None;
		}

		/// <summary>
		/// Spaces are dropped first, so the label "Service Timer" stores "ServiceTimer"; an unknown
		/// label returns None and leaves type unchanged.
		/// </summary>
		public Type TypeSet(string label) {
			foreach(Type x in Enum.GetValues(typeof(Type))) {
				if(x.ToString().Equals(label.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)) {
					type = x.ToString();
					return x;
				}
			}
			return Type.None;
		}

		// clone schedule event, wipe out identity
		public TaskTriggerItem Clone() {
			string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
			if(buffer.Length == 0) {
				return new TaskTriggerItem();
			}
			// Nested parameters keep their serialized ID, so values encrypted under it still
			// decrypt in the copy.
			TaskTriggerItem xItem = (TaskTriggerItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
			xItem.ID = System.Guid.NewGuid(); // override GUID
			return xItem;
		}
	}

	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskTrigger")]
	public class TaskTrigger {
		public List<TaskTriggerItem> items = new List<TaskTriggerItem>();

		public TaskTrigger() {
		}

		/// <summary>
		/// True when at least one enabled item has processOut set; disabled items never count, and
		/// a null or empty list gives false.
		/// </summary>
		public bool HasOutOfProcess() {
			if(items == null || items.Count == 0) {
				return false;
			}
			foreach(var item in items) {
				if(item.enabled && item.processOut) {
					return true;
				}
			}
			return false;
		}
	}

	// ==========
	// DATA ITEMS
	// ==========
	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskParametersItem")]
	public class TaskParametersItem {
		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		[XmlAttribute] public string code = "";
		[XmlAttribute] public string value = "";
		[XmlAttribute] public bool enabled = true;
		/// <summary>
		/// When set, value holds ciphertext under a key built from the owning TaskParameters.ID.
		/// </summary>
		[XmlAttribute] public bool encrypt;
		[XmlAttribute] public string other = "";
		[XmlAttribute] public int index;
		/// <summary>
		/// Runtime-only marker, not serialized; ProcessFlagReset clears it on all items.
		/// </summary>
		[XmlIgnore] public bool processFlag = false;

		public TaskParametersItem() { 
		}

		public TaskParametersItem(string code, string value) {
			this.code = code;
			this.value = value;
		}
	}

	// ============
	// CONTAINERS
	// ============
	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskParameters")]
	public class TaskParameters {
		/// <summary>
		/// Part of the encryption key for items flagged encrypt, so replacing it makes their stored
		/// values unreadable by DecodeValue and FindValue.
		/// </summary>
		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		public List<TaskParametersItem> items = new List<TaskParametersItem>();

		public TaskParameters() { 
		}

		public void Add(TaskParametersItem xitem) {
			items.Add(xitem);
		}

		public void Remove(TaskParametersItem xitem) {
			items.Remove(xitem);
		}

		public void ProcessFlagReset() {
			for(int i=0;i<items.Count;i++) {
				items[i].processFlag = false;
			}
		}

		/// <summary>
		/// Updates the first item whose code matches case-insensitively and returns true. With no
		/// match it appends a new item holding the raw value and returns false. A null or blank
		/// code changes nothing and returns false.
		/// </summary>
		public bool ValueSet(string code, string value) {
			if(code == null || code.Trim().Length == 0) {
				return false;
			}
			for(int i=0;i<items.Count;i++) {
				if(items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase)) {
					// Null and empty values are stored as given; only non-empty text is encrypted.
					if(items[i].encrypt) {
						if(value == null) {
							items[i].value = null;
						} else if(value.Length == 0) {
							items[i].value = "";
						} else {
							items[i].value = galrarix.Library.Data.EncryptTripleDES("PARAMETER_KEY_PREFIX_PLACEHOLDER"+this.ID.ToString(), value);
						}
					} else if(items[i].code.StartsWith("_WritebackOpt-") && items[i].code.ToLower().Contains("password") || (items[i].code.ToLower().Contains("pwd") || items[i].code.ToLower().Contains("secret"))) {
						// Reached for codes that start with "_WritebackOpt-" and contain
						// "password", or any code containing "pwd" or "secret" (lowercased). A
						// value that already carries the "_EncryptDES:" prefix is kept as is so it
						// is not encrypted twice.
						if(value == null) {
							items[i].value = null;
						} else if(value.Length == 0) {
							items[i].value = "";
						} else if(!value.StartsWith("_EncryptDES:")) {
							items[i].value = "_EncryptDES:"+galrarix.Library.Data.EncryptTripleDES("AUTO_PROTECT_KEY_PLACEHOLDER", value);
						} else {
							items[i].value = value;
						}
					} else {
						items[i].value = value;
					}
					return true;
				}
			}
			Add(new TaskParametersItem(code, value));
			return false;
		}

		/// <summary>
		/// Like the two-argument overload but also sets the encrypt flag. True forces ID-keyed
		/// encryption; false clears the flag for ordinary codes, while password-like codes keep
		/// their prefix protection and their current flag. This overload does no blank-code check.
		/// </summary>
		public bool ValueSet(string code, string value, bool encrypt) {
			for(int i=0;i<items.Count;i++) {
				if(items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase)) {
					if(encrypt) {
						if(value == null) {
							items[i].value = null;
						} else if(value.Length == 0) {
							items[i].value = "";
						} else {
							items[i].value = galrarix.Library.Data.EncryptTripleDES("PARAMETER_KEY_PREFIX_PLACEHOLDER"+this.ID.ToString(), value);
						}
						items[i].encrypt = true;
					} else if(items[i].code.StartsWith("_WritebackOpt-") && items[i].code.ToLower().Contains("password") || (items[i].code.ToLower().Contains("pwd") || items[i].code.ToLower().Contains("secret"))) {
						if(value == null) {
							items[i].value = null;
						} else if(value.Length == 0) {
							items[i].value = "";
						} else if(!value.StartsWith("_EncryptDES:")) {
							items[i].value = "_EncryptDES:"+galrarix.Library.Data.EncryptTripleDES("AUTO_PROTECT_KEY_PLACEHOLDER", value);
						} else {
							items[i].value = value;
						}
					} else {
						items[i].value = value;
						items[i].encrypt = false;
					}
					return true;
				}
			}
			// A new item gets the same treatment before being appended, and the return stays false
			// to signal an addition.
			TaskParametersItem item = new TaskParametersItem(code, value);
			if(encrypt) {
				if(value == null) {
					item.value = null;
				} else if(value.Length == 0) {
					item.value = "";
				} else {
					item.value = galrarix.Library.Data.EncryptTripleDES("PARAMETER_KEY_PREFIX_PLACEHOLDER"+this.ID.ToString(), value);
				}
				item.encrypt = true;
			} else if(item.code.StartsWith("_WritebackOpt-") && item.code.ToLower().Contains("password") || (item.code.ToLower().Contains("pwd") || item.code.ToLower().Contains("secret"))) {
				if(value == null) {
					item.value = null;
				} else if(value.Length == 0) {
					item.value = "";
				} else if(!item.value.StartsWith("_EncryptDES:")) {
					item.value = "_EncryptDES:"+galrarix.Library.Data.EncryptTripleDES("AUTO_PROTECT_KEY_PLACEHOLDER", item.value);
				}
			}
			Add(item);
			return false;
		}

		/// <summary>
		/// Returns the first case-insensitive match by reference, so edits to xItem change the
		/// stored item.
		/// </summary>
		public bool Find(string code, out TaskParametersItem xItem) {
			xItem = null;
			for(int i=0;i<items.Count;i++) {
				if(items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase)) {
					xItem = items[i];
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Undoes the value markers. "_Base64Zip:" is Base64-decoded, decompressed and read as
		/// UTF-8; "_Base64:" is only Base64-decoded; "_EncryptDES:" is decrypted with the fixed
		/// key. ReplaceFirst strips just the leading marker. If decoding throws, the original
		/// marked value is returned unchanged.
		/// </summary>
		private string _ValueDeGroom(string value) {
			if(value == null) {
				return null;
			}
			if(value.Length == 0) {
				return "";
			}
			if(value.StartsWith("_Base64Zip:")) {
				try {
					byte[] rawBuf = galrarix.Library.Zip.DecompressMemory(System.Convert.FromBase64String(galrarix.Library.Strings.ReplaceFirst(value, "_Base64Zip:", "")));
					return System.Text.Encoding.UTF8.GetString(rawBuf);
				} catch {}
			} else if(value.StartsWith("_Base64:")) {
				try {
					byte[] rawBuf = System.Convert.FromBase64String(galrarix.Library.Strings.ReplaceFirst(value, "_Base64:", ""));
					return System.Text.Encoding.UTF8.GetString(rawBuf);
				} catch {}
			} else if(value.StartsWith("_EncryptDES:")) {
				try {
					value = galrarix.Library.Data.DecryptTripleDES("AUTO_PROTECT_KEY_PLACEHOLDER", galrarix.Library.Strings.ReplaceFirst(value, "_EncryptDES:", ""));
				} catch {}
			}
			return value;
		}

		/// <summary>
		/// Flagged items are decrypted with the ID-based key, giving "&lt;broken&gt;" if that
		/// throws; all other values go through _ValueDeGroom.
		/// </summary>
		public string DecodeValue(TaskParametersItem xItem) {
			if(xItem.encrypt) {
				try {
					if(xItem.value == null) {
						return null;
					}
					if(xItem.value.Length == 0) {
						return "";
					}
					return galrarix.Library.Data.DecryptTripleDES("PARAMETER_KEY_PREFIX_PLACEHOLDER"+this.ID.ToString(), xItem.value);
				} catch {
					return "<broken>";
				}
			} else {
				return _ValueDeGroom(xItem.value);
			}
		}

		/// <summary>
		/// Decodes like DecodeValue for the first matching code. defaultValue is returned only when
		/// no code matches, so a matching item whose value is null yields null.
		/// </summary>
		public string FindValue(string code, string defaultValue) {
			for(int i=0;i<items.Count;i++) {
				if(items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase)) {
					if(items[i].encrypt) {
						try {
							if(items[i].value == null) {
								return null;
							}
							if(items[i].value.Length == 0) {
								return "";
							}
							return galrarix.Library.Data.DecryptTripleDES("PARAMETER_KEY_PREFIX_PLACEHOLDER"+this.ID.ToString(), items[i].value);
						} catch {
							return "<broken>";
						}
					} else {
						return _ValueDeGroom(items[i].value);
					}
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Removes every item whose code starts with the prefix, case-insensitively, e.g.
		/// "_WritebackOpt-" drops all such options. Walking backwards stops RemoveAt from skipping
		/// the element that slides into the freed index; exceptions are swallowed.
		/// </summary>
		public void ClearPrefix(string code) {
			try {
				for(int i=items.Count-1;i>=0;i--) {
					if(items[i].code.StartsWith(code, StringComparison.OrdinalIgnoreCase)) {
						items.RemoveAt(i);
					}
				}
			} catch {}
		}
	}
}
