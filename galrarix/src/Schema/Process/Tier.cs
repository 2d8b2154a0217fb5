/*
 * Process tier, ServerSide 0 or ClientSide 1, serialized as ProcessTier.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Process
{
    [Serializable]
    [XmlType(Namespace = "Schema.Process", TypeName = "ProcessTier")]
    public enum Tier
    {
        ServerSide = 0,
        ClientSide = 1
    }
}
