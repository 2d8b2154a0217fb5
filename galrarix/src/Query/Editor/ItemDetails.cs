namespace galrarix.Query.Editor
{
    /// <summary>
    /// filter item details
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Editor", TypeName = "QueryEditorItemDetails")]
    public class ItemDetails
    {
        /// <summary>
        /// Table for item
        /// </summary>
        public galrarix.Types.Table.Item table = null;
        /// <summary>
        /// Field in target table, can be null
        /// </summary>
        public galrarix.Types.Field.Item field = null;

        /// <summary>
        /// Constructor Item Detials
        /// </summary>
        public ItemDetails()
        {
        }

        /// <summary>
        /// Constructor Item Details
        /// </summary>
        /// <param name="tableItem">data table</param>
        public ItemDetails(galrarix.Types.Table.Item tableItem)
        {
            // The field is left null when only a table is given.
            table = tableItem;
        }


        /// <summary>
        /// Constructor Item Details
        /// </summary>
        /// <param name="tableItem">data table</param>
        /// <param name="fieldItem">data column</param>
        public ItemDetails(galrarix.Types.Table.Item tableItem, galrarix.Types.Field.Item fieldItem)
        {
            table = tableItem;
            field = fieldItem;
        }
    }
}
