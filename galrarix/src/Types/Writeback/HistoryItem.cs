using galrarix.Library;
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    // Represents a history entry for a writeback operation, which is used to track the status and details of
    // individual writeback operations that are part of a larger batch or scheduled process.
    //
    // The HistoryItem object provides detailed information about a specific writeback operation, including the product and
    // table being updated, the batch ID (if applicable), the start and end date/time of the operation, the user who initiated it,
    // the mode of operation, the status of the operation (running, success, or error), the status message (if any), the number
    // of rows affected and the rows count. This information can be used for auditing, debugging, and monitoring purposes to
    // understand the outcomes of writeback operations and identify any issues that may need to be addressed.
    [Serializable, XmlType("WriteBackHistoryItem", Namespace = "Types.WriteBack")]
    public class HistoryItem
    {
        // specifies the completion status of the writeback operation, which can be one of the following:
        // - Running=0 indicates that the operation is currently in progress
        // - Ok=1 indicates that the operation completed successfully without any errors
        // - Error=9 indicates that the operation encountered an error and did not complete successfully
        // This status can be used to track the outcome of the writeback operation and determine if any additional actions are needed based on the result.
        public enum Status
        {
            /// <summary>
            /// status is stored as an int, so these explicit numbers are what is saved and
            /// compared; Running is 0, so a new record reads as running until status is set.
            /// </summary>
            Running=0,
            Ok=1,
            Error=9
        }

        // The identifier code of the product that the data in the writeback history item pertains to.
        [XmlAttribute]
        public string productCode = "";

        // Identifier code for the writeback table.
        [XmlAttribute]
        public string tableCode = "";

        // super field value that the writeback history item pertains to, which may be used to identify a specific scope or context within the writeback operation.
        [XmlAttribute]
        public string superFieldValue = "";

        // Useful for reporting on data, this will not be populated unless the writeback was initiated from the scheduler.
        // The scheduler does all the work needed to populate the write-back table with a batch or group of data to be processed with a lot less effort,
        // but if you need control over submitting a small set of records to be updated, you can do that, but you need to provide your own batch ID.
        [XmlAttribute]
        public string batchId = "";

        // Universal Unique Identifier for this history item, which can be used to track and reference the specific writeback operation across different systems and processes.
        // The UniqueId is used to identify the history item, which is used to track the status of the writeback operation.
        // This will be generated from a new Guid when the HistoryItem object is created, and can be used to correlate the writeback operation with its history entry.
        [XmlAttribute]
        public Guid uniqueId = Guid.NewGuid();

        // Internal use only, no comment required.
        [XmlAttribute]
        public DateTime startDateTimeUtc = DateTime.UtcNow;

        // Internal use only, no comment required.
        [XmlAttribute]
        public DateTime endDateTimeUtc;

        // Internal use only, no comment required.
        [XmlAttribute]
        public string mode = "";

        // user associated with the writeback operation recorded in the history item, which can be used to track who initiated or is responsible for the writeback operation for auditing and accountability purposes.
        [XmlAttribute]
        public string userName = "";

        // number of records in the data list that were affected by the writeback operation, which can be used to track the impact of the writeback operation on the database.
        [XmlAttribute]
        public int rowCount = 0;
        
        // number of records in the data list that were affected by the write-back operation, which can be used to track how many records were successfully updated, inserted, or deleted based on the writeback operation.
        [XmlAttribute]
        public int rowsAffected = 0;

        // reflects the status of the writeback operation, which can be one of the following:
        // Running=0, Ok=1, Error=9
        [XmlAttribute]
        public int status = (int)Status.Running;

        // payload of the writeback operation, which is populated with the XML representation of the StatusList object from the writeback result, 
        // providing detailed information about the status of the writeback operation, including any errors or validation issues
        // that may have occurred during processing and as well as the SettingsForm id for traceablility.
        public string statusMessage = "";

        [XmlAttribute]
        public int clearDownMins = 0;

        [XmlAttribute]
        public bool clearSuccessful = false;

        [XmlAttribute]
        public bool fullDetails = false;

        [XmlAttribute]
        public int rowID = -1;

        /// <summary>
        /// The -1 initializer never survives construction, because both constructors overwrite
        /// lineNo from App.WritebackHistoryLineNext(); an instance built by the serializer then
        /// takes whatever value the XML attribute holds.
        /// </summary>
        [XmlAttribute]
        public int lineNo = -1;

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public HistoryItem()
        {
            // Runs on every parameterless construction, including when SerializeStringRead returns
            // an empty item and when the serializer creates an instance while reading or cloning.
            // Each of these uses up a line number, even when the deserialized attribute then
            // replaces it.
            lineNo = App.WritebackHistoryLineNext();
        }

        // This constructor allows for the creation of a HistoryItem object with all relevant properties initialized to the provided values. This can be useful when creating a history
        // item for a completed writeback operation, as it allows for all necessary information about the operation to be captured in a single object.
        public HistoryItem(string productCode, string tableCode, string superFieldValue, string batchId, DateTime startDateTimeUtc, DateTime endDateTimeUtc, string mode, string userName, string status, string statusMessage, int rowCount, int rowsAffected)
        {
            this.productCode = productCode;
            this.tableCode = tableCode;
            this.superFieldValue = superFieldValue;
            this.batchId = batchId;
            this.startDateTimeUtc = startDateTimeUtc;
            this.endDateTimeUtc = endDateTimeUtc;
            this.userName = userName;
            this.mode = mode;
            this.statusMessage = statusMessage;
            // Enum.TryParse ignores case, so "ok", "OK" and "Ok" all give 1, and numeric text such
            // as "9" is accepted too. Anything it cannot parse, including null, leaves status at
            // the Running value 0 from the field initializer instead of raising an error.
            Status parsedStatus;
            if (Enum.TryParse(status, true, out parsedStatus))
                this.status = (int)parsedStatus;
            this.rowsAffected = rowsAffected;
            this.rowCount = rowCount;
            // The line number is drawn after every other field is set, whether or not the status
            // text parsed.
            lineNo = App.WritebackHistoryLineNext();
        }

        // Generates a standardized report code for this history item, based on the start date, product code, and either batch ID or table code.
        [XmlIgnore]
        public string reportCode
        {
            get
            {
                // The start time is written as 14 digits from year down to seconds, then "/P:" and
                // the product code. A non-empty batch ID is appended as "/B:" and takes
                // precedence; only with an empty batch ID is a non-empty table code appended as
                // "/T:". For example, productCode "FIN", batchId "" and tableCode "GL" give the
                // digits followed by "/P:FIN/T:GL", which then passes through Strings.MidZ with 0
                // and 50.
                string result = string.Format("{0:yyyyMMddHHmmss}", this.startDateTimeUtc) + "/P:"+productCode;
                // A null batchId or tableCode throws here; both start as "".
                if (batchId.Length > 0)
                    result = result + "/B:" + batchId;
                else
                    if (tableCode.Length > 0)
                    result = result + "/T:" + tableCode;
                return Strings.MidZ(result,0,50);
            }
        }

        // serialization helper method to clone the current HistoryItem object by serializing it to an XML string and then deserializing it back into a new HistoryItem object.
        // This can be useful for creating a copy of the history item without modifying the original object, or for passing the history item to another context where a separate instance is needed.
        public HistoryItem Clone()
        {
            // Copies through an XML round trip into a new object of the same runtime type.
            // statusMessage and every attribute travel, so the copy keeps the source's uniqueId
            // and lineNo even though building it draws a new line number first.
            return (HistoryItem)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), GetType());
        }
        
        // Serialization helper method to read a HistoryItem object from an XML file at the specified file path, which can be a local or remote URL or any object that's expected to be HistoryItem.
        // If the filename starts with http:// or https://, it will be treated as a URL and the XML document will be loaded from the URL before deserializing it into a HistoryItem object.
        // Otherwise, it will read the XML file directly from the local file system.
        public HistoryItem SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                // The document has no resolver and the reader prohibits DTD processing, so an XML
                // source that declares a DTD makes Load throw an XmlException instead of being
                // read.
                xDoc.XmlResolver = null;
                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(filename, readerSettings))
                    xDoc.Load(reader);
                // InnerXml gives the loaded document back as text, which then goes through
                // SerializeStringRead, so web reads and string reads share one deserialization
                // path.
                string buffer = xDoc.InnerXml;
                return SerializeStringRead(buffer);
            }
            // Local files go straight to Serialize.XmlFileRead with this instance's runtime type.
            return (HistoryItem)Serialize.XmlFileRead(filename, GetType());
        }

        /// <summary>
        /// Serialization helper method to write the current HistoryItem object to an XML file at the specified file path.
        /// </summary>
        /// <param name="filename"></param>
        public void SerializeFileWrite(string filename)
        {
            // Writes the current instance to the given path, including values assigned at runtime
            // such as uniqueId and lineNo.
            Serialize.XmlFileWrite(filename, this);
        }

        /// <summary>
        /// Deserializes an XML string into a HistoryItem object using .NET serialization.
        /// </summary>
        /// <param name="buffer"></param>
        public HistoryItem SerializeStringRead(string buffer)
        {
            // An empty buffer returns a new default item, which still draws a line number and gets
            // a new uniqueId and the current time as its start. A null buffer throws a
            // NullReferenceException on the Length check.
            if (buffer.Length == 0)
                return new HistoryItem();
            return (HistoryItem)Serialize.XmlStringRead(buffer, GetType());
        }

        /// <summary>
        /// Serializes the current HistoryItem object to an XML string representation using .NET serialization.
        /// </summary>
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
    }
}
