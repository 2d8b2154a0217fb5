/*
 * Presents the entries of a string-keyed dictionary as editable properties through
 * ICustomTypeDescriptor, so a component that reads type descriptors, such as a PropertyGrid, lists
 * one property per key. GetProperties builds a fresh DictionaryPropertyDescriptor for each entry
 * on every call. Each descriptor reads and writes straight through to the shared dictionary by
 * key, so edits land in the caller's dictionary rather than in a copy. One tooltip string is
 * handed to every descriptor and shown as its description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace galrarix.XLAddin
{
    internal class DictionaryPropertyGridAdapter : ICustomTypeDescriptor
    {
        IDictionary<string, Object> _dictionary;

        public string ItemToolTipText
        {
            get { return _itemToolTipText; }
            set { _itemToolTipText = value; }
        }
        private string _itemToolTipText = "";
        private string _toolTip = "";

        /// <summary>
        /// The dictionary is held by reference, so keys added or removed later change what the next
        /// GetProperties call reports.
        /// </summary>
        public DictionaryPropertyGridAdapter(IDictionary<string, Object> d, string tooltip)
        {
            this._dictionary = d;
            this._toolTip = tooltip;
        }

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }


        /// <summary>
        /// Returning the dictionary makes it the component handed to GetValue and SetValue, but the
        /// descriptors ignore that argument and use the dictionary they were built with.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return _dictionary;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public Object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[] { });
        }

        /// <summary>
        /// The attributes filter is ignored: every entry becomes a property, in the dictionary's
        /// enumeration order.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Create a collection object to hold property descriptors
            List<DictionaryPropertyDescriptor> pds = new List<DictionaryPropertyDescriptor>();

            foreach (var vp in this._dictionary)
            {
                pds.Add(new DictionaryPropertyDescriptor(_dictionary, vp.Key, _toolTip));
            }

            // return an array of PropertyDescriptors
            PropertyDescriptor[] props = (PropertyDescriptor[])(pds.ToArray());
            return new PropertyDescriptorCollection(props);
        }
    }
    internal class DictionaryPropertyDescriptor : PropertyDescriptor
    {
        IDictionary<string, Object> _dictionary;

        string _key;
        string _tooltip = "";

        /// <summary>
        /// The key is turned into text both for the property name and for the lookup, so the name
        /// shown is the dictionary key itself.
        /// </summary>
        internal DictionaryPropertyDescriptor(IDictionary<string, Object> d, Object key, string tooltip)
            : base(key.ToString(), null)
        {
            this._dictionary = d;
            this._key = key.ToString();
            this._tooltip = tooltip;

        }
        /// <summary>
        /// The type follows the value held at the moment of the call: a stored 5 reports Int32, and
        /// after SetValue stores a string under that key the next call reports String.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // Throws when the key has been removed; a null value is typed as object.
                Object value = _dictionary[_key];
                return value == null ? typeof(Object) : value.GetType();
            }
        }
        public override void SetValue(object component, Object value)
        {
            _dictionary[_key] = value;
        }
        public override Object GetValue(Object component)
        {
            return _dictionary[_key];
        }
        /// <summary>
        /// Every entry is writable, and nothing checks that a new value matches the type reported
        /// above.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }
        public override Type ComponentType
        {
            get { return null; }
        }
        public override bool CanResetValue(Object component)
        {
            return false;
        }
        public override string Description
        {
            get
            {
                return _tooltip;
            }
        }
        public override void ResetValue(Object component)
        { }
        /// <summary>
        /// With no reset and no serialization, no entry is treated as changed from a default.
        /// </summary>
        public override bool ShouldSerializeValue(Object component)
        {
            return false;
        }
    }
}
