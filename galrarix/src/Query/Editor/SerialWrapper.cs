using System.Collections.Generic;
using System;

namespace galrarix.Query.Editor
{
    /// <summary>
    /// Serialisation wrapper - used to serialise a query item structure from query editor
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Editor", TypeName = "QueryEditorSerialWrapper")]
    public class SerialWrapper
    {
        /// <summary>
        /// item to serialise
        /// </summary>
        public galrarix.Query.Command.Item queryItem;
        /// <summary>
        /// Status item to serialise
        /// </summary>
        public galrarix.Query.Status.Item status;
        /// <summary>
        /// Main details that need to be added after deserialisation
        /// </summary>
        public MainDetails mainDetails = null;
        /// <summary>
        /// Filter Item details that need to be added after deserialisation, specifically table
        /// </summary>
        public System.Collections.Generic.List<galrarix.Query.Editor.SerialWrapperItemDetails> filterItems = new System.Collections.Generic.List<galrarix.Query.Editor.SerialWrapperItemDetails>();
        /// <summary>
        /// Output Item details that need to be added after deserialisation, specifically table
        /// </summary>
        public System.Collections.Generic.List<galrarix.Query.Editor.SerialWrapperItemDetails> outputItems = new System.Collections.Generic.List<galrarix.Query.Editor.SerialWrapperItemDetails>();

        /// <summary>
        /// Consruct
        /// </summary>
        public SerialWrapper()
        { 
        }

        /// <summary>
        /// Constructor - used as wrapper for serialisation of query
        /// </summary>
        /// <param name="seedQueryItem">Item to be serialised</param>
        public SerialWrapper(galrarix.Query.Command.Item seedQueryItem) 
        {
            // The status is held separately, alongside the query item.
            this.queryItem = seedQueryItem;
            this.status = seedQueryItem.status;
            // Details are runtime objects ignored by XML, so they are captured here as
            // serialisable copies.
            this.mainDetails = this.queryItem.details as MainDetails;

            //get table id for main table - to use against list of columns - some have same table id, for up/down navigation
            System.Guid rootTableID = System.Guid.Empty;
            if ((this.mainDetails != null) && (this.mainDetails.table!=null))
            {
                rootTableID = this.mainDetails.table.ID;
            }

            // One entry is added per filter item even when its details are null, so indexes stay
            // aligned with the query lists.
            for(int loop=0; loop<queryItem.filter.items.Count; loop++)
            {
                galrarix.Query.Editor.ItemDetails xDetails = queryItem.filter.items[loop].details as galrarix.Query.Editor.ItemDetails;
                this.filterItems.Add(new SerialWrapperItemDetails(rootTableID, xDetails));
            }

            for (int loop = 0; loop < queryItem.output.items.Count; loop++)
            {
                galrarix.Query.Editor.ItemDetails xDetails = queryItem.output.items[loop].details as galrarix.Query.Editor.ItemDetails;
                // The list index is the link to the output item, so the order must match
                // queryItem.output.items.
                this.outputItems.Add(new SerialWrapperItemDetails(rootTableID, xDetails));
            }
        }

        /// <summary>
        /// Get the query item with its details restored
        /// </summary>
        /// <returns></returns>
        public galrarix.Query.Command.Item GetQueryWithDetails()
        {
            this.queryItem.details = mainDetails;

            // Restoration pairs entries by position; if the query lists are shorter than the saved
            // lists, the indexer throws.
            for(int loop=0;loop<this.filterItems.Count;loop++)
            {
                galrarix.Query.Command.FilterItem xItem = this.queryItem.filter.items[loop];
                galrarix.Query.Editor.SerialWrapperItemDetails dta = this.filterItems[loop];
                // The root table is restored from mainDetails, so mainDetails must be assigned
                // before this loop.
                xItem.details = dta.GetDetails(this.mainDetails);
            }

            for (int loop = 0; loop < this.outputItems.Count; loop++)
            {
                galrarix.Query.Command.OutputItem xItem = this.queryItem.output.items[loop];
                galrarix.Query.Editor.SerialWrapperItemDetails dta = this.outputItems[loop];
                xItem.details = dta.GetDetails(this.mainDetails);
            }

            return (this.queryItem);
        }
    }
}
