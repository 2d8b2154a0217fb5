/*
 * Short-backed folder category with one member, None, serialized as FolderCategory.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Folder
{
    [Serializable]
    [XmlType(Namespace = "Schema.Folder", TypeName = "FolderCategory")]
    public enum Category : short
    {
        None
    }
}
