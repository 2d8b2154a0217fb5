/*
 * Short-backed include-file kinds serialized as IncludeFileCategory; only None is numbered, so
 * Script is 1 and each following member counts up to File at 10.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.IncludeFile
{
    [Serializable]
    [XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileCategory")]
    public enum Category : short
    {
        None = 0,
        Script,
        CSharpProject,
        VBasicProject,
        LibraryDll,
        DatabaseMDF,
        DatabaseExcel,
        DatabaseAccess,
        Other,
        BrowserContentFolder,
        File
    }
}
