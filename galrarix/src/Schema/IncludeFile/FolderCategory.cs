/*
 * Short-backed system folder kinds for include files, serialized as IncludeFileFolderCategory;
 * None is 0 and the System_ members follow implicitly from 1 to 9.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.IncludeFile
{
    [Serializable]
    [XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileFolderCategory")]
    public enum FolderCategory : short
    {
        None = 0,
        System_Documents,
        System_Help,
        System_Install,
        System_ReportPack,
        System_VisualStudio,
        System_ComponentLibrary,
        System_Database,
        System_BrowserContent,
        System_Publisher
    }
}
