/*
 * Process categories serialized as ProcessCategory; None is 0 and the rest number implicitly from
 * ConnectionTest (1) to Service (11).
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Process
{
    [Serializable]
    [XmlType(Namespace = "Schema.Process", TypeName = "ProcessCategory")]
    public enum Category
    {
        None = 0,
        ConnectionTest,
        ConnectionSetup,
        UserInitialize,
        ProductInitlialize,
        QueryPreProcess,
        QueryPostProcess,
        Other,
        StartUp,
        Gateway,
        Solution,
        Service
    }
}
