using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Command
{

    /// <summary>
    /// Output column could link to a subquery that has a matching value in a column (i.e. consumptions --> items --> product, would be subQuery of consumptions)
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputSubQuery")]
    public class OutputSubQuery
    {
        /// <summary>
        /// Runtime-only object, kept out of XML and JSON.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public object details = null;
        public galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
    }
}
