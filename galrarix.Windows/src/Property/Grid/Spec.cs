using System;

namespace galrarix.Windows.Property.Grid {

    /// <summary>
    /// One row of a property bag: its name, value type, category, help text, default and the editor or
    /// converter the grid uses for it. Attributes are added to the row as they are (for example ReadOnly).
    /// </summary>
    public class Spec {
        public string Name;
        public Type Type;
        public string Category;
        public string Description;
        public object DefaultValue;
        public Type EditorType;
        public string ConverterTypeName;
        public Attribute[] Attributes;

        public Spec(string name, Type type, string category, string description)
            : this(name, type, category, description, null, null, "") {
        }

        public Spec(string name, Type type, string category, string description, object defaultValue)
            : this(name, type, category, description, defaultValue, null, "") {
        }

        public Spec(string name, Type type, string category, string description, object defaultValue, Type editorType)
            : this(name, type, category, description, defaultValue, editorType, "") {
        }

        public Spec(string name, Type type, string category, string description, object defaultValue, Type editorType, string converterTypeName) {
            this.Name = name;
            this.Type = type;
            this.Category = category;
            this.Description = description;
            this.DefaultValue = defaultValue;
            this.EditorType = editorType;
            this.ConverterTypeName = converterTypeName;
        }
    }
}
