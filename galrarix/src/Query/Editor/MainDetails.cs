using System;

namespace galrarix.Query.Editor
{
    /// <summary>
    /// Details for main query item - such as product and table
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Editor", TypeName = "QueryEditorMainDetails")]
    public class MainDetails
    {
        /// <summary>
        /// Target data product
        /// </summary>
        public galrarix.Types.Product.Item product = null;
        /// <summary>
        /// Target data table
        /// </summary>
        public galrarix.Types.Table.Item table = null;
        /// <summary>
        /// Language code
        /// </summary>
        public string languageCode = "";
        /// <summary>
        /// Culture code
        /// </summary>
        public string cultureCode = "";
        /// <summary>
        /// User session id
        /// </summary>
        public System.Guid userSessionID = System.Guid.Empty;

        /// <summary>
        /// Clone and deep serialise this MainDetails and the content of the query item whilst doing so
        /// </summary>
        /// <returns>Cloned object</returns>
        public galrarix.Query.Command.Item Clone(galrarix.Query.Command.Item queryItem)
        {
            // The query item gets a deep copy through XML; product and table are shared by
            // reference.
            string buffer = queryItem.SerializeStringWrite();
            galrarix.Query.Command.Item queryNew = queryItem.SerializeStringRead(buffer);
            MainDetails mainNew = new MainDetails();
            mainNew.product = this.product;
            mainNew.table = this.table;
            mainNew.userSessionID = this.userSessionID;
            mainNew.cultureCode = this.cultureCode;
            mainNew.languageCode = this.languageCode;
            queryNew.details = mainNew;

            return (queryNew);
        }

        /// <summary>
        /// Consructor
        /// </summary>
        public MainDetails()
        {
        }
    }
}
