/*
 * Short-backed tier for an include file, serialized as IncludeFileTierLocation, with ServerSide as
 * the zero default.
 */
using System;
using System.Xml.Serialization;


namespace galrarix.Schema.IncludeFile
{
    [Serializable]
    [XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileTierLocation")]
    public enum TierLocation : short
    {
        ServerSide = 0,
        ClientSide = 1,
        ServerAndClientSide = 2
    }
}
