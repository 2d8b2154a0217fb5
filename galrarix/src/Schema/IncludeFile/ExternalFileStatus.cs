/*
 * States of an include file's external copy, numbered 0 to 6 and serialized as
 * IncludeFileExternalFileStatus; the zero default is DirectoryDoesNotExist, not OK.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.IncludeFile
{
    [Serializable]
    [XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileExternalFileStatus")]
    public enum ExternalFileStatus
    {
        DirectoryDoesNotExist = 0,
        FileDoesNotExist = 1,
        OlderVersion = 2,
        NewerVersion = 3,
        InternalError = 4,
        WillImportOnSave = 5,
        OK = 6
    }
}
