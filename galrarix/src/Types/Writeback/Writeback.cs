/*
 * Holds the XML-serializable types that carry writeback data: per-column settings for a data grid,
 * the options for a writeback run, and records made of typed field values. DataGridOutputDetails
 * is built from a DisplayList and one of its DisplayItems, copying the list's permissions and the
 * item's field traits while narrowing some of them. A DataRecordItem keeps an ordered list of
 * DataFieldItem values that callers reach by position, and DataFieldItem orders those values
 * against each other by their runtime type.
 */
using galrarix.Schema.Field;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback {
	[Serializable()]
	[XmlType(Namespace = "Types.WriteBack", TypeName = "WritebackDataGridOutput")]
	public class DataGridOutputDetails {
		/// <summary>
		/// XmlSerializer needs a parameterless constructor; this one leaves every field at its
		/// declared default, so all four permission flags start true and hasLookup is true.
		/// </summary>
		public DataGridOutputDetails() {
		}
		public bool accessGranted = true;
		public bool allowUpdate = true;
		public bool allowInsert = true;
		public bool allowDelete = true;
		public bool isReadyOnly;
		public bool isHidden;
		public bool isUniqueDriver;
		public bool isIdentity;
		public bool isTickbox;
		public bool isNullable;

		public string productCode = "";
		public string superCode = "";
		public string tableCode = "";
		public string sessionID = "";

		public bool hasLookup = true;
		public string defaultValue = "";
		public string extendedDescription = "";
		public string isValueList = "";
		public bool isMulipleLine = false;
		public string lookupDataSource = "";
		public int maxLength = 0;
		public int scale = 0;

		public bool filterDriver = false;
		public bool filterDriverTarget = false;
		public string filterName = "";

		public DisplayItem displayItem;
		/// <summary>
		/// Copies permissions from the list and traits from the item, while superCode stays empty.
		/// Delete is allowed only when the list allows it and its settings show delete, so a list
		/// with allowDelete true and showDelete false yields allowDelete false. The item is hidden
		/// when flagged hidden or not visible, and read-only when marked read-only or locked.
		/// </summary>
		public DataGridOutputDetails(galrarix.Types.Writeback.DisplayList dl, galrarix.Types.Writeback.DisplayItem di) {
			this.productCode = dl.queryItem.productCode;
			this.tableCode = dl.tableCode;
			this.superCode = "";
			this.displayItem = di;
			this.accessGranted = dl.accessGranted;
			this.allowUpdate = dl.allowUpdate;
			this.allowDelete = dl.allowDelete;
			if ((this.allowDelete == true) && (dl.settings.showDelete == false)) {
				this.allowDelete = false;
			}
			this.allowInsert = dl.allowInsert;
			this.isIdentity = di.isIdentity;
			this.isUniqueDriver = di.isUniqueDriver;
			this.isHidden = di.isHidden;
			if (di.visible == false) {
				this.isHidden = true;
			}
			if (di.isReadyOnly == true || di.isLocked == true) {
				this.isReadyOnly = true;
			}
			this.isMulipleLine = di.isMulipleLine;
			this.hasLookup = di.hasLookup;
			this.defaultValue = di.defaultValue;
			this.extendedDescription = di.descriptionExt;
			this.isNullable = di.isNullable;
			this.maxLength = di.length;
			// BooleanYesNo validation makes the column a tickbox, while ValueList copies the
			// item's validationBuffer into isValueList, which is why that field holds a string
			// rather than a flag.
			if (di.validationMethod == FilterValidationMethod.BooleanYesNo) {
				this.isTickbox = true;
			}
			if (di.validationMethod == FilterValidationMethod.ValueList) {
				this.isValueList = di.validationBuffer;
			}
			this.scale = di.scale;
			// Marker text inside sqlFieldName flags the column as a filter driver or a filter
			// target; both flags are set if both markers appear.
			if (di.sqlFieldName.Contains("<WritebackFilterDriver>")) {
				this.filterDriver = true;
			}
			if (di.sqlFieldName.Contains("<WritebackFilterTarget>")) {
				this.filterDriverTarget = true;
			}
		}
	}
	[Serializable()]
	[XmlType(Namespace = "Types.WriteBack", TypeName = "WritebackOptions")]
	public class Options {
		/// <summary>
		/// Marked XmlIgnore, so deleteKeyOrId is never written to or read from XML and has to be
		/// set in code.
		/// </summary>
		[XmlIgnore]
		public string deleteKeyOrId = "";
		public bool validateOnly = false;
		public bool breakOnFirstRowError = false;
		public bool deleteMode = false;
		public bool deleteBasedUniqueKeysOnly = false;
		public bool deleteBasedIdentityOnly = false;
		public string other = "";
		public Options() {
		}
	}
	[Serializable()]
	[XmlType(Namespace = "Types.WriteBack", TypeName = "WritebackDataFieldItem")]
	public class DataFieldItem : System.IComparable<DataFieldItem> {
		public object value;
		public DataFieldItem() {
		}
		public DataFieldItem(object value) {
			this.value = value;
		}
		public DataFieldItem(string value) {
			this.value = value;
		}
		public DataFieldItem(DateTime value) {
			this.value = value;
		}
		public DataFieldItem(decimal value) {
			this.value = value;
		}
		public DataFieldItem(double value) {
			this.value = value;
		}
		public DataFieldItem(System.Int32 value) {
			this.value = value;
		}
		/// <summary>
		/// Nulls sort first: two nulls are equal, and a null on this side gives -1 while a null on
		/// the other side gives 1. Otherwise the comparison picks the type of this value and casts
		/// the other to it; if the types differ the cast throws, the catch swallows it, and the
		/// result is 0, as for any type not listed, so a string against an int compares as equal.
		/// </summary>
		public int CompareTo(DataFieldItem other) {
			if (this.value == null || other.value == null) {
				//Null Compare
				if (this.value == null && other.value == null) {
					return 0;
				}
				return this.value == null ? -1 : 1;
			}
			try {
				if (this.value is string) {
					return ((string)this.value).CompareTo((string)other.value);
				} else if (this.value is DateTime) {
					return ((DateTime)this.value).CompareTo((DateTime)other.value);
				} else if (this.value is int) {
					return ((int)this.value).CompareTo((int)other.value);
				} else if (this.value is decimal) {
					return ((decimal)this.value).CompareTo((decimal)other.value);
				} else if (this.value is float) {
					return ((float)this.value).CompareTo((float)other.value);
				} else if (this.value is double) {
					return ((double)this.value).CompareTo((double)other.value);
				} else if (this.value is long) {
					return ((long)this.value).CompareTo((long)other.value);
				} else if (this.value is bool) {
					return ((bool)this.value).CompareTo((bool)other.value);
				} else if (this.value is byte) {
					return ((byte)this.value).CompareTo((byte)other.value);
				}
			} catch {
			}
			//Unknown Compare
			return 0;
		}
	}
	[Serializable()]
	[XmlType(Namespace = "Types.WriteBack", TypeName = "WritebackDataRecordItem")]
	public class DataRecordItem {
		public DataRecordItem() {
		}
		/// <summary>
		/// Serialized as repeated Fields elements; the position in this list is the index used by
		/// the indexer, Get, Set and Insert.
		/// </summary>
		[XmlElement("Fields")]
		public System.Collections.Generic.List<galrarix.Types.Writeback.DataFieldItem> fields = new System.Collections.Generic.List<galrarix.Types.Writeback.DataFieldItem>();
		/// <summary>
		/// tag and hasError are XmlIgnore, so they hold in-memory state that never round-trips
		/// through XML.
		/// </summary>
		[XmlIgnore()]
		public object tag;
		[XmlIgnore()]
		public bool hasError;
		[XmlIgnore()]
		public galrarix.Types.Writeback.DataFieldItem this[int index] {
			get {
				return this.fields[index];
			}
			set {
				this.fields[index] = value;
			}
		}
		/// <summary>
		/// Get and Set mirror the indexer; an index outside the list throws from List&lt;T&gt;.
		/// </summary>
		public galrarix.Types.Writeback.DataFieldItem Get(int index) {
			return this.fields[index];
		}
		public void Set(int index, galrarix.Types.Writeback.DataFieldItem item) {
			this.fields[index] = item;
		}
		public void Insert(int index, galrarix.Types.Writeback.DataFieldItem item) {
			this.fields.Insert(index, item);
		}
		/// <summary>
		/// Adds a field whose value is null; the string cast selects the string constructor over
		/// the object one.
		/// </summary>
		public void Add() {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem((string)null));
		}
		public void Add(DataFieldItem fieldItem) {
			this.fields.Add(fieldItem);
		}
		public void Add(object fieldValue) {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem(fieldValue));
		}
		public void Add(string fieldValue) {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem(fieldValue));
		}
		public void Add(DateTime fieldValue) {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem(fieldValue));
		}
		public void Add(decimal fieldValue) {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem(fieldValue));
		}
		public void Add(double fieldValue) {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem(fieldValue));
		}
		public void Add(System.Int32 fieldValue) {
			this.fields.Add(new galrarix.Types.Writeback.DataFieldItem(fieldValue));
		}
		/// <summary>
		/// DataFieldItem does not override Equals, so List.Remove matches by reference and removes
		/// only that exact instance.
		/// </summary>
		public void Remove(galrarix.Types.Writeback.DataFieldItem fieldItem) {
			this.fields.Remove(fieldItem);
		}
		public void Clear() {
			this.fields.Clear();
		}
	}
}
