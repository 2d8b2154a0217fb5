/*
 * Presents a list of write-back column bindings in a Windows Forms PropertyGrid as though they
 * were the properties of one object. The adapter implements ICustomTypeDescriptor, and its
 * GetProperties filters the bindings and wraps each one that remains in a
 * WriteBackColumnBindingPropertyDescirptor. Each descriptor reads and writes its binding's
 * bindingReference.ReferenceValue as a string, so grid edits land directly in the shared binding
 * objects held by the caller's list. The default property is assigned only inside GetProperties,
 * so GetDefaultProperty returns null until properties have been requested.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using galrarix.XLAddin.Types;
using galrarix.Types;
using galrarix.Library;
using galrarix.Windows;

	class WriteBackPropertyGridAdapter : ICustomTypeDescriptor{
		List<WriteBackColumnBinding> _list;
		/// <summary>
		/// Set only as a side effect of GetProperties and never cleared there, so it can still hold
		/// a descriptor from an earlier call when no driver binding passes the filters later.
		/// </summary>
		PropertyDescriptor _defaultProperty;
		private string _defaultGroup = "";
		private Localization _localization;
		private bool _hideUnmapped;
		private bool _showMandatory;

		/// <summary>
		/// With no localization, returns defaultValue when it is non-empty and otherwise the key
		/// itself; with localization, always returns GetText for the key and ignores defaultValue.
		/// </summary>
		private string LanguageTextDefGet(string text, string defaultValue){
			if (_localization == null) {
				if (defaultValue.Length == 0) {
					return text;
				} else {
					return defaultValue;
				}
			}
			return _localization.GetText(text);
		}

		/// <summary>
		/// The three constructors differ only in which filter flags they set; flags they omit stay
		/// false, so nothing is filtered by them. The list is held by reference, not copied.
		/// </summary>
		public WriteBackPropertyGridAdapter(List<WriteBackColumnBinding> l,
			string defaultGroup,
			Localization localization) {
			_list = l;
			_defaultGroup = defaultGroup;
			_localization = localization;
		}

		public WriteBackPropertyGridAdapter(List<WriteBackColumnBinding> l,
			string defaultGroup,
			Localization localization,
			bool hideUnmapped) {
			_list = l;
			_defaultGroup = defaultGroup;
			_localization = localization;
			_hideUnmapped = hideUnmapped;
		}

		public WriteBackPropertyGridAdapter(List<WriteBackColumnBinding> l,
			string defaultGroup,
			Localization localization,
			bool hideUnmapped,
			bool showMandatory) {
			_list = l;
			_defaultGroup = defaultGroup;
			_localization = localization;
			_hideUnmapped = hideUnmapped;
			_showMandatory = showMandatory;
		}

		// Implementation of ICustomTypeDescriptor
		public String GetComponentName() {
			return TypeDescriptor.GetComponentName(this, true);
		}

		public EventDescriptor GetDefaultEvent() {
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public String GetClassName() {
			return TypeDescriptor.GetClassName(this, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes) {
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection 
		ICustomTypeDescriptor.GetEvents() {
			return TypeDescriptor.GetEvents(this, true);
		}

		public TypeConverter GetConverter() {
			return TypeDescriptor.GetConverter(this, true);
		}

		public Object GetPropertyOwner(PropertyDescriptor pd) {
			// A property's owner is this adapter, which the grid keeps as its selected object (Mono's grid selects the
			// owner); asked without a property, the binding list.
			return pd == null ? (object)_list : this;
		}

		public AttributeCollection GetAttributes() {
			return TypeDescriptor.GetAttributes(this, true);
		}

		public object GetEditor(Type editorBaseType) {
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public PropertyDescriptor GetDefaultProperty() {
			return _defaultProperty;
		}

		PropertyDescriptorCollection 
		ICustomTypeDescriptor.GetProperties() {

			// Implicit call to GetProperties with the Attributes.Empty
			// array.
			return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[] {});
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {

			List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

			// Bindings are skipped when they have no display item or it is not visible, when
			// _hideUnmapped is set and ReferenceValue is null or empty, and when _showMandatory is
			// set and the field is not mandatory.
			foreach (WriteBackColumnBinding writeBackBindingColumn in _list){
				if (writeBackBindingColumn.displayItem == null) continue;
				if (!writeBackBindingColumn.displayItem.visible) continue;
				if (_hideUnmapped && String.IsNullOrEmpty(writeBackBindingColumn.bindingReference.ReferenceValue)) {
					continue;
				}
				if (_showMandatory && !writeBackBindingColumn.displayItem.isMandatory) continue;
				PropertyDescriptor propertyDescriptor = new WriteBackColumnBindingPropertyDescirptor(writeBackBindingColumn,
					_defaultGroup,
					_localization,
					null);
				// Password detection is a case-insensitive substring test on codePath, so a
				// codePath such as "Db.PasswordHash" matches and the grid masks its text.
				if (writeBackBindingColumn.displayItem.codePath.ToLower().Contains("password")) {
					propertyDescriptor = new WriteBackColumnBindingPropertyDescirptor(writeBackBindingColumn,
						_defaultGroup,
						_localization,
						new Attribute[] {
							new PasswordPropertyTextAttribute(true)
						});
				}
				properties.Add(propertyDescriptor);

				// The driver field is the default property.
				if (writeBackBindingColumn.bindingReference.driver) {
					_defaultProperty = propertyDescriptor;
				}
			}
			

			// Create a new collection and then
			// place the property descriptors
			// in it.
			return new PropertyDescriptorCollection(properties.ToArray());
		}
	}


/// <summary>
/// The base name comes from fieldCode, but Name is overridden below to return the display
/// description instead.
/// </summary>
internal class WriteBackColumnBindingPropertyDescirptor : PropertyDescriptor
{
	private WriteBackColumnBinding _columnBinding;
	private string _defaultGroup;
	private Localization _localization;

	internal WriteBackColumnBindingPropertyDescirptor(WriteBackColumnBinding columnBinding,
		string DefaultGroup,
		Localization localization,
		Attribute[] attrs)
		: base(columnBinding.fieldCode, attrs)
	{
		_columnBinding = columnBinding;
		_defaultGroup = DefaultGroup;
		_localization = localization;
	}

	private string LanguageTextDefGet(string text, string defaultValue){
		if (_localization == null) {
			if (defaultValue.Length == 0) {
				return text;
			} else {
				return defaultValue;
			}
		}
		return _localization.GetText(text);
	}

	public WriteBackColumnBinding columnBinding {
		get { return _columnBinding; }
	}

	public override Type PropertyType
	{
		get { return typeof(string); }
	}

	public override bool SupportsChangeEvents
	{
		get { return true; }
	}

	public override bool IsBrowsable
	{
		get { return _columnBinding.displayItem.visible; }
	}

	public override void SetValue(object component, object value)
	{
		// Values beginning with "=" are stored as typed even for password fields; other password
		// values go through EncryptPrivate_xTDesP first. A null value throws at ToString.
		if (fieldIsPassword() && !value.ToString().StartsWith("=")) {
			_columnBinding.bindingReference.ReferenceValue =
				galrarix.Library.Data.EncryptPrivate_xTDesP(value.ToString());
		} else {
			_columnBinding.bindingReference.ReferenceValue = value.ToString();
		}
	}

	private bool fieldIsPassword() {
		return _columnBinding.displayItem.codePath.ToLower().Contains("password");
	}

	public override object GetValue(object component)
	{
			// Returns the stored text as is, so a password field shows the transformed value
			// rather than what was typed.
			return _columnBinding.bindingReference.ReferenceValue;
	}

	public override bool IsReadOnly
	{
		// Read-only follows isHidden, which is separate from the visible flag used for filtering.
		get { return _columnBinding.displayItem.isHidden; }
	}

	public override Type ComponentType
	{
		// No component type is given, because the owner is the grid adapter and not a typed
		// component.
		get { return null; }
	}

	public override bool CanResetValue(object component)
	{
			// Resetting is always offered; ResetValue copies displayItem.defaultValue into
			// ReferenceValue.
			return true;
	}

	public override string Category
	{
		get
		{
			// A blank or whitespace-only group falls back to the default group with a leading
			// space, e.g. "General" becomes " General".
			if (_columnBinding.displayItem.groupDescription.Trim().Length == 0) {
				return " " + _defaultGroup;
			} else {
				return _columnBinding.displayItem.groupDescription;
			}
		}
	}

	public override string Description
	{
		get
		{
			// The driver note takes precedence; a mandatory driver shows only the driver text,
			// followed by a line break and descriptionExt.
			if (_columnBinding.bindingReference.driver) {
				return LanguageTextDefGet("WritebackCurrentDriverField", "This is the current driver field.") + "\r\n" +
					_columnBinding.displayItem.descriptionExt;
			} else {
				if (_columnBinding.displayItem.isMandatory && !_columnBinding.bindingReference.driver) {
					return LanguageTextDefGet("WritebackMandatoryField", "This field is mandatory.") + "\r\n" 
						+ _columnBinding.displayItem.descriptionExt;
				}  else {
					return _columnBinding.displayItem.descriptionExt;
				}
			}
		}
	}

	public override void ResetValue(object component)
	{
			_columnBinding.bindingReference.ReferenceValue = _columnBinding.displayItem.defaultValue;
	}

	public override bool ShouldSerializeValue(object component)
	{
			// The PropertyGrid shows values in bold when this returns true, here for driver and
			// mandatory fields.
			return _columnBinding.bindingReference.driver || _columnBinding.displayItem.isMandatory;
	}

	public override string Name
	{
		get { return _columnBinding.displayItem.description; }
	}

	public override string DisplayName
	{
		get
		{
			string s = "";
			// A driver gets "★ " and a mandatory non-driver gets "☆ ", never both; e.g. a
			// mandatory non-driver "Host" displays as "☆ Host".
			if (_columnBinding.bindingReference.driver) {
				s = "★ " + _columnBinding.displayItem.description;
			}  else {
				s = _columnBinding.displayItem.description; 
			}
			if (_columnBinding.displayItem.isMandatory && !_columnBinding.bindingReference.driver) {
				s = "☆ " + s;
			}
			return s;
		}
	}

	public override object GetEditor(Type editorBaseType)
	{
			return base.GetEditor(editorBaseType);
	}

	
}
