/*
 * Carries a batch of writeback data lists, together with transaction flags, in a form meant for
 * XML or binary transport. The converting constructor wraps each DataList of a DataBatch in a
 * DataListRemoting.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Types.Writeback;
using galrarix.Types;

namespace galrarix.WriteBack
{
    [Serializable]
    [XmlType(TypeName = "WritebackDataBatchRemoting", Namespace = "galrarix.WriteBack")]
    public class DataBatchRemoting
    {

        public List<DataListRemoting> items;  // used for block writebacks
        public bool transactionActive = false;
        public string transactionCustomID = "";
        public string futureOptions1 = "";
        public string futureOptions2 = "";

        /// <summary>
        /// Leaves items null; this parameterless form exists for serializers.
        /// </summary>
        public DataBatchRemoting()
        {
        }

        public DataBatchRemoting(DataBatch batchList)
        {
            if (items == null)
                items = new List<DataListRemoting>();
            
            // The order of items follows batchList.items.
            foreach (DataList data in batchList.items)
            {
                items.Add(new DataListRemoting(data));
            }
        }
    }
}
