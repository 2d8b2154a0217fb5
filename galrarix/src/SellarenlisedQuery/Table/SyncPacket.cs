/*
 * Carries table and database ids, a table item, a query item and two flags as public fields, which
 * XmlSerializer writes as elements.
 */
using System;
using System.Xml.Serialization;
using galrarix.Schema.Field;
using galrarix.Schema.Table;

namespace galrarix.SellarenlisedQuery.Table
{
    /// <summary>
    /// The fixed XML namespace and type name keep serialized names independent of the C# namespace.
    /// </summary>
    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="SyncPacket")]
    public class SyncPacket
    {
        public Item mqTableItem;
        public galrarix.Query.Command.Item newSeedQueryItem;
        public Guid mqDatabaseId;
        public Guid mqTableId;
        public bool newMode;
        public bool forceDataRefresh;

        //reserved
        public Guid reservered3;
        public int reservered4;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string reservered1 = "";
        public string reservered2 = "";
    }
}
