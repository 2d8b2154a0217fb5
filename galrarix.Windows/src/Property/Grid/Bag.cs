/*
 * Lets a PropertyGrid show a list of Spec rows that are not real properties of any class. The grid
 * asks the bag, as an ICustomTypeDescriptor, for its properties. _Descriptors then builds one
 * SpecDescriptor per Spec, with attributes taken from the Spec's category, description, editor,
 * converter and extra attributes. Every read or write of a row goes from its descriptor to the
 * bag's OnGetValue or OnSetValue. These raise GetValue or SetValue with a SpecEventArgs, whose
 * Value a handler fills or consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace galrarix.Windows.Property.Grid {

    /// <summary>
    /// Object shown in a PropertyGrid whose rows are the Specs in Properties: the grid reads and writes each
    /// row through the GetValue and SetValue events (or an override of OnGetValue/OnSetValue).
    /// </summary>
    public class Bag : ICustomTypeDescriptor {

        public event SpecEventHandler GetValue;
        public event SpecEventHandler SetValue;

        /// <summary>
        /// Set by handlers whose object is stored on its own: the grid calls it when focus leaves it with
        /// saveRequired set (an edit since the last save).
        /// </summary>
        public EventHandler SaveValues;
        public bool saveRequired;

        /// <summary>
        /// The order of this list is the order in which descriptors are handed to the grid.
        /// </summary>
        private List<Spec> properties = new List<Spec>();

        public List<Spec> Properties {
            get { return properties; }
        }

        public Bag() {
        }

        /// <summary>
        /// Virtual, so a subclass can supply values itself instead of through the GetValue event.
        /// </summary>
        protected virtual void OnGetValue(SpecEventArgs e) {
            if (GetValue != null)
                GetValue(this, e);
        }

        protected virtual void OnSetValue(SpecEventArgs e) {
            if (SetValue != null)
                SetValue(this, e);
        }

        /// <summary>
        /// Grid row of a Spec: value access goes back to the bag's events.
        /// </summary>
        private class SpecDescriptor : PropertyDescriptor {
            private Bag bag;
            private Spec spec;

            /// <summary>
            /// The Spec's Name becomes the property name the grid shows and uses for the row.
            /// </summary>
            public SpecDescriptor(Spec spec, Bag bag, Attribute[] attributes) : base(spec.Name, attributes) {
                this.bag = bag;
                this.spec = spec;
            }

            /// <summary>
            /// Reports the Spec's type as the component type, not the Bag's.
            /// </summary>
            public override Type ComponentType { get { return spec.GetType(); } }
            public override bool IsReadOnly {
                get {
                    // A row is read-only only when a ReadOnlyAttribute(true) arrives through
                    // Spec.Attributes, since _Descriptors adds none of its own.
                    ReadOnlyAttribute readOnly = (ReadOnlyAttribute)Attributes[typeof(ReadOnlyAttribute)];
                    return readOnly != null && readOnly.IsReadOnly;
                }
            }
            public override Type PropertyType { get { return spec.Type; } }

            /// <summary>
            /// Reset is offered only when a default exists and the current value differs. For
            /// example, with a default of 10 and a value of 12 this returns true; with a value of
            /// 10 it returns false.
            /// </summary>
            public override bool CanResetValue(object component) {
                if (spec.DefaultValue == null)
                    return false;
                // Fetches the current value through the GetValue event on every call.
                return !spec.DefaultValue.Equals(GetValue(component));
            }

            public override object GetValue(object component) {
                SpecEventArgs e = new SpecEventArgs(spec, null);
                bag.OnGetValue(e);
                return e.Value;
            }

            public override void ResetValue(object component) {
                // Writes the default back through the SetValue event like any other edit.
                SetValue(component, spec.DefaultValue);
            }

            public override void SetValue(object component, object value) {
                bag.OnSetValue(new SpecEventArgs(spec, value));
            }

            public override bool ShouldSerializeValue(object component) {
                // A true result makes the grid show the value in bold. With no default, any
                // non-null value counts as changed.
                object value = GetValue(component);
                if (spec.DefaultValue == null)
                    return value != null;
                return !spec.DefaultValue.Equals(value);
            }
        }

        /// <summary>
        /// Builds the descriptors fresh on every call from the current Properties list, so added or
        /// removed Specs appear the next time the grid asks. Every Spec becomes a row, whatever
        /// filter is passed.
        /// </summary>
        PropertyDescriptorCollection _Descriptors(Attribute[] filter) {
            List<PropertyDescriptor> rows = new List<PropertyDescriptor>();
            foreach (Spec spec in properties) {
                List<Attribute> attributes = new List<Attribute>();
                if (spec.Category != null)
                    attributes.Add(new CategoryAttribute(spec.Category));
                if (spec.Description != null)
                    attributes.Add(new DescriptionAttribute(spec.Description));
                if (spec.EditorType != null)
                    attributes.Add(new EditorAttribute(spec.EditorType, typeof(UITypeEditor)));
                if (!string.IsNullOrEmpty(spec.ConverterTypeName))
                    attributes.Add(new TypeConverterAttribute(spec.ConverterTypeName));
                if (spec.Attributes != null)
                    attributes.AddRange(spec.Attributes);
                rows.Add(new SpecDescriptor(spec, this, attributes.ToArray()));
            }
            return new PropertyDescriptorCollection(rows.ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return null; }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() { return _Descriptors(new Attribute[0]); }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) { return _Descriptors(attributes); }
        /// <summary>
        /// The bag owns every row, so the component passed to descriptor methods is the bag. The
        /// descriptors go through their own bag field anyway.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
