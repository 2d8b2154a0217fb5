/*
 * Wraps a request with the caller's session id and token. It carries either a raw command buffer
 * under a chosen category or a structured command item, and the command-item form always sets the
 * category to Query.
 */
using System;

using System.Xml.Serialization;

using galrarix.Library;
using galrarix.Debug;



namespace galrarix.Query
{
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query", TypeName = "QueryPassThrough")]
    public class PassThrough
    {
        public PassThrough()
        {
        }
        public PassThrough(System.Guid userSessionID, string userToken, Category category, string commandBuffer)
        {
            this.userSessionID = userSessionID;
            this.userToken = userToken;
            this.category = category;
            this.commandBuffer = commandBuffer;
        }
        /// <summary>
        /// This form leaves commandBuffer empty, and the raw-buffer form leaves queryItem null.
        /// </summary>
        public PassThrough(System.Guid userSessionID, string userToken, Command.Item queryItem)
        {
            this.userSessionID = userSessionID;
            this.userToken = userToken;
            this.category = Category.Query;
            this.queryItem = queryItem;

        }


        /// <summary>
        /// Category, session id and token are written as XML attributes, while queryItem and
        /// commandBuffer become child elements.
        /// </summary>
        [XmlAttribute]
        public galrarix.Query.Category category;
        [XmlAttribute]
        public System.Guid userSessionID;

        public galrarix.Query.Command.Item queryItem = null;

        [XmlAttribute]
        public string userToken = "";
        public string commandBuffer = "";
    }
}
