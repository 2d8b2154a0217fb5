using System;

namespace galrarix.Query.Editor
{
    /// <summary>
    /// Serialisation wrapper class to store serialisable versions of item details, and convert back to none serialisable item
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Editor", TypeName = "QueryEditorSerialWrapperItemDetails")]
    public class SerialWrapperItemDetails
    {
        /// <summary>
        /// Flag for field is root table, to so that is can be rendered on converstion back to details
        /// </summary>
        public bool isRootTable = false;
        /// <summary>
        /// Table Item - can be null if root table
        /// </summary>
        public galrarix.Types.Table.Item table=null;
        /// <summary>
        /// Field Item
        /// </summary>
        public galrarix.Types.Field.Item field=null;

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialWrapperItemDetails()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialWrapperItemDetails(System.Guid rootTableID, ItemDetails itemDetails)
        {
            // Null details leave an empty entry with no table or field, which keeps the list
            // position.
            if (itemDetails == null) { return; }
            this.field = itemDetails.field;
            // A table with the same ID as the root table is stored as a flag and not written out,
            // so it is re-linked to the main table object on restore.
            if (itemDetails.table!=null && itemDetails.table.ID.Equals(rootTableID))//compare with table id of root table , sometimes it is the same table, as drilled up/down
            {
                //it's the root table, so null it
                this.isRootTable = true; this.table = null;
            }
            else { this.table = itemDetails.table; }
        }

        /// <summary>
        /// Get current as none serialisable Query.Editor.ItemDetails
        /// </summary>
        /// <returns>Query ItemDetails</returns>
        public ItemDetails GetDetails(MainDetails mainDetails)
        {
            if (this.isRootTable == true)
            {
                //it's the root table
                if ((mainDetails != null) && (mainDetails.table != null))
                {
                    // A root-table flag is resolved to the main table instance, so all root
                    // columns share one table object.
                    return (new ItemDetails(mainDetails.table, this.field));
                }
                //it's the root table, and unforunately we couldnt get hold of deseralised maindetails with table reference
                return (new ItemDetails(this.table, this.field));
            }
            //plainwrapper
            return (new ItemDetails(this.table, this.field));
        }

    }
}
