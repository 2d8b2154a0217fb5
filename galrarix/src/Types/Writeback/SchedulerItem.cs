/*
 * Carries one scheduled writeback request: product, table, super-field value, mode, batch and user
 * details as XML attributes, a data count, and a StatusList for the outcome. The two StringBuilder
 * buffers exist only at runtime; they are marked XmlIgnore and stay null until assigned.
 */
using galrarix.Library;
using System;
using System.Text;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    [Serializable, XmlType("WriteBackSchedulerItem", Namespace = "Types.WriteBack")]
    public class SchedulerItem
    {

        [XmlIgnore]
        public StringBuilder dataText;
        [XmlIgnore]
        public StringBuilder dataJSON;

        [XmlAttribute]
        public string productCode = "";
        [XmlAttribute]
        public string tableCode = "";
        [XmlAttribute]
        public string superFieldValue = "";
        [XmlAttribute]
        public string mode = "";
        [XmlAttribute]
        public string batchId = "";
        [XmlAttribute]
        public string userName = "";
        [XmlAttribute]
        public string userDescription = "";
        [XmlAttribute]
        public string userEmail = "";
        [XmlAttribute]
        public string userLanguage = "";

        public int dataCount = 0;

        /// <summary>
        /// Each parameterless item gets its own empty StatusList. The six-argument constructor
        /// replaces it with the caller's instance, which is shared rather than copied, and a null
        /// argument leaves status null.
        /// </summary>
        public StatusList status = new StatusList();
        public SchedulerItem()
        {
        }
        public SchedulerItem(string productCode, string tableCode, string superFieldValue, string batchId, string mode, StatusList status)
        {
            this.productCode = productCode;
            this.tableCode = tableCode;
            this.superFieldValue = superFieldValue;
            this.batchId = batchId;
            this.mode = mode;
            this.status = status;
        }
    }
}
