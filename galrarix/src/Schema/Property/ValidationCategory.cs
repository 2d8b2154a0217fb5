/*
 * Short-backed property validation kinds, None 0 or RegularExpression 1, serialized as
 * PropertyValidationCategory.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Property
{
    [Serializable]
    [XmlType(Namespace = "Schema.Property", TypeName = "PropertyValidationCategory")]
    public enum ValidationCategory : short
    {
        None = 0,
        RegularExpression
    }
}
