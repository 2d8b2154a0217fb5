/*
 * Collects validation and processing results for writeback data. A StatusItem records a category,
 * a description and an optional row and column position, plus table, field, batch and tag data
 * kept only in memory. A StatusList gathers such items with an overall message, a general error
 * text, a record count and three IDs that default to -1. Its list members pass straight through to
 * List<T>, AddInvalidValue builds an item from a message, a row and a numeric category, and the
 * two write helpers produce XML or JSON text of the whole list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;

namespace galrarix.Types.Writeback
{
    // Represents a status item for a data list, which can be used to provide information about the status of a specific field or value in the data list.
    // The StatusItem object can be used to indicate whether a value is valid or invalid, forbidden due to permissions, or if there was an internal error
    // during validation. The status item can include a description of the status, as well as optional row and column indices to indicate where the status applies in the
    // context of the data being processed.
    //
    // The status item is typically used in conjunction with the StatusList object, which is a collection of status items that can be associated with a data list
    // to provide comprehensive status information about the data being processed.
    [Serializable, XmlType("WritebackStatusItem", Namespace = "Types.WriteBack")]
    public class StatusItem
    {
        // this enumerates the different categories  of status items that can be represented by the StatusItem object
        // InvalidValue indicates that the value is not valid for the specified field
        // Permissions indicates that the user does not have permissions to modify the value
        // InternalError indicates that there was an internal error during validation
        [Serializable, XmlType("WritebackStatusItemCategory", Namespace = "Types.WriteBack")]
        public enum Category
        {
            /// <summary>
            /// None comes first and is therefore the default for a new item; AddInvalidValue maps
            /// integers onto these members, 0 None through 3 InternalError.
            /// </summary>
            None,
            InvalidValue,
            Permissions,
            InternalError
        }

        // indicates the category of the status item, which can be used to determine how the status should be interpreted and displayed in the context of
        // the data list being processed. For example, an InvalidValue category indicates a validation error, a Permissions category indicates a permissions issue,
        // and an InternalError category indicates an internal system error.
        public Category category=Category.None;

        // Represents a generic runtime property that can be used to store additional information or metadata related to the status item.
        [XmlIgnore]
        public object tag = null;

        // Represents the batch number associated with the status item, which can be used to correlate the status item with a specific data
        // list or processing batch.
        [XmlIgnore]
        public int batchNo = 0;

        // A textual description of the status, which can provide more detailed information about the nature of the status and any relevant context or explanation
        public string description = "";

        // indicates the row index in the data list where the status should be applied, which can be used to identify the specific row in the data list that the status pertains to.
        // This property can be used to indicate where in the data list the status applies, such as which row of data is affected by the status.
        public int rowIndex = -1;

        // indicates the column index in the data list where the status should be applied, which can be used to identify the specific column in the data list that the status
        // pertains to. This property can be used to indicate where in the data list the status applies, such as which column of data is affected by the status.
        public int colIndex = -1;

        // indicates the table code associated with the status item, which can be used to identify the specific table in the writeback database that the status item pertains to.
        // This property can be used to indicate which table of data the status applies to, such as which table in the writeback database is affected by the status.
        [XmlIgnore]
        public string tableCode = "";

        // indicates the field code associated with the status item, which can be used to identify the specific field in the writeback database that the status item pertains to.
        // This property can be used to indicate where in the data being processed the status applies, such as which field of data is affected by the status.
        [XmlIgnore]
        public string fieldCode = "";

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization processes,
        // such as XML serialization or JSON deserialization.
        // Since no explicit initialization is performed in the constructor, the category property will remain at its default value
        // (Category.None) until it is explicitly set by the deserialization process or by other code that uses this class.
        // This allows for flexibility in how the StatusItem object is created and initialized, while still providing the necessary
        // constructor for serialization purposes.
        public StatusItem() { }

        // This constructor allows for initialization of the StatusItem object with specific values for category, description, rowIndex, colIndex, batchNo, tableCode, fieldCode, and tag.
        // This constructor can be used when creating a new StatusItem object to set all relevant properties at once, which can be more convenient and efficient than
        // setting each property individually after creating the object.
        public StatusItem(Category category,string description,int rowIndex,int colIndex, string tableCode, string fieldCode, int batchNo, object tag)
        {
            // Every value is stored as given. Only category, description, rowIndex and colIndex
            // appear in XML, because batchNo, tableCode, fieldCode and tag are marked XmlIgnore
            // and are lost on a round trip.
            this.category = category;
            this.description = description;
            this.rowIndex = rowIndex;
            this.colIndex = colIndex;
            this.batchNo = batchNo;
            this.tableCode = tableCode;
            this.fieldCode = fieldCode;
            this.tag = tag;
        }

        // This constructor allows for the creation of a StatusItem object with a specific category and description, while leaving the other properties such as rowIndex, colIndex, batchNo,
        // tableCode, fieldCode, and tag at their default values.
        // This can be useful when creating a status item for a general status message that does not pertain to a specific row or column in the data list, or when the other properties will
        // be set later based on the context in which the status item is used.
        public StatusItem(Category category,string description)
        {
            // rowIndex and colIndex stay -1 and tableCode and fieldCode stay "", so the status
            // carries no row or column position.
            this.category = category;
            this.description = description;
        }
    }

    // represents a collection of status items that provide information about the validation status of a data list, as well as metadata about the validation process
    // and the batch of data it pertains to. The StatusList object can be used to track the status of a data list after it has been validated, and can include
    // information about any errors or issues that were encountered during validation. Additionally, the StatusList object can include metadata about the
    // batch of data it pertains to, such as the batch index and history ID, which can be used to link the validation status back to the original data and
    // processing context.
    //
    // The StatusList object is typically associated with a DataList object and can be used in conjunction with the DataBatch object to provide comprehensive
    // status information about the data being processed.
    [Serializable, XmlType("WritebackStatusList", Namespace = "Types.WriteBack")]
    public class StatusList
    {
        // indicates the number of records in the data list that were affected by the operation, which can be used to track how many records were successfully updated,
        // inserted, deleted, or otherwise processed based on the validation status.
        public int recordsAffected=0;

        // property is represents a generic runtime property that can be used to store additional information or metadata related to the status list, which can be useful for tracking
        // the status of the data list in the context of the broader application or for passing along additional information that may be needed for subsequent processing.
        [XmlIgnore]
        public object tag = null;

        // Represents an overall message or summary of the status of the data list.
        public string message = "";

        // Represents a general error message that can be used to indicate an error that occurred during validation or processing of the data list.
        public string errorMessageGeneral = "";

        // indicates the record ID of the data list, which will be assigned an auto-incremented ID from the HST table to track which data list the status pertains to.
        public int recordId = -1;

        // Represents the batch index of the data list within the writeback database, which will be assigned an auto-incremented ID from the HSTBH table to track which
        // batch the data list belongs to.
        public int batchIndex = -1;

        // Represents the history ID associated with the status list, which will be assigned an auto-incremented ID from the HSTMS to track which history event the status list pertains to.
        public int historyId = -1;

        // The collection of status items that provide detailed information about the validation status of individual fields or values in the data list.
        [XmlElement("Items")]
        public List<StatusItem> items = new List<StatusItem>();

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose. This constructor is required for the
        // class to be used with reflection-based serialization and deserialization processes, such as XML serialization or JSON deserialization.
        public StatusList() { }

        // constructor that allows for the creation of a StatusList object with a specific error message, which can be useful for indicating a general error that
        // occurred during validation or processing of the data list. This constructor sets the errorMessageGeneral property to the provided value, while
        // leaving the other properties such as message, items, recordId, batchIndex, historyId, and recordsAffected at their default values.
        public StatusList(string errorMessageGeneral)
        {
            // Only the general error text is set; items is empty, recordId, batchIndex and
            // historyId remain -1, and recordsAffected stays 0.
            this.errorMessageGeneral = errorMessageGeneral;
        }

        /// <summary>
        /// Gets or sets the status item at whatever index is provided - this is a convenience property to allow for easy access to individual
        /// status items in the list without needing to use the Get and Set methods directly.
        /// </summary>
        /// <param name="index"></param>
        [XmlIgnore]
        public StatusItem this[int index]
        {
            // The indexer gives direct List<T> access: an index outside 0 to items.Count − 1
            // throws ArgumentOutOfRangeException, and the setter cannot append.
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }
        
        /// <summary>
        /// Gets the status item at the specified index in the items collection. This method provides a convenient way to retrieve individual status items from the list without needing to use
        /// the indexer directly.
        /// </summary>
        /// <param name="index"></param>
        public StatusItem Get(int index) { return items[index]; }

        /// <summary>
        /// Sets the status item at the specified index in the items collection. This method provides a convenient way to update individual status items in the list without needing to use
        /// the indexer directly.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Set(int index, StatusItem item) { items[index] = item; }
        
        /// <summary>
        /// Adds a status item to the items collection. This method provides a convenient way to add new status items to the list without needing to use the Insert method directly.
        /// </summary>
        /// <param name="statusItem"></param>
        public void Add(StatusItem statusItem) { items.Add(statusItem); }
        
        /// <summary>
        /// Inserts a status item at the specified index in the items collection. This method provides a convenient way to insert new status items into the list at a specific position without needing to use the Add and Set methods separately.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, StatusItem item) { items.Insert(index, item); }

        /// <summary>
        /// Adds an invalid value status item to the items collection, which indicates that a specific field or value in the data list is not valid. This method provides a convenient way to add new invalid value status items to the list without needing to create a new StatusItem object and set all of its properties manually.
        /// </summary>
        public void AddInvalidValue(string message, int Row, int Category)
        {
            // The integer goes through its decimal text into Enum.Parse, so 1 becomes
            // InvalidValue, 2 Permissions and 3 InternalError, and the item's category follows the
            // argument. If the parse throws, the exception is swallowed and the category stays
            // None.
            StatusItem.Category category=StatusItem.Category.None;
            try { category = (StatusItem.Category)Enum.Parse(typeof(StatusItem.Category), Category.ToString()); } catch { }
            // A null message becomes "", so the stored description is never null.
            if (string.IsNullOrEmpty(message))
                message = "";
            StatusItem workItem = new StatusItem(category, message);
            // Only the row is set, so colIndex stays -1, and the item is appended at the end of
            // items.
            workItem.rowIndex = Row;
            items.Add(workItem);
        }
        /// <summary>
        /// Removes a status item from the items collection. This method provides a convenient way to remove individual status items from the list without needing to use the Set method directly.
        /// </summary>
        /// <param name="statusItem"></param>
        public void Remove(StatusItem statusItem) { items.Remove(statusItem); }
        
        /// <summary>
        /// Clears the items collection of all status items. This method provides a convenient way to remove all status items from the list without needing to use the Remove method for each individual item.
        /// </summary>
        public void Clear() { items.Clear(); }

        /// <summary>
        /// Convenience method to serialize the StatusList object into an XML string representation
        /// </summary>
        public string SerializeStringWrite()
        {
            // Members marked XmlIgnore are left out of the XML: tag on the list, and batchNo,
            // tableCode, fieldCode and tag on each item.
            return Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Convenience method to serialize the StatusList object into a JSON string representation
        /// </summary>
        /// <param name="indent"></param>
        public string SerializeStringWriteJson(bool indent = false)
        {
            // indent picks Formatting.Indented, which adds line breaks and indentation, or
            // Formatting.None, which gives compact single-line output; all other settings are
            // Json.NET defaults.
            return JsonConvert.SerializeObject(this, indent ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }
    }
}
