/*
 * Keeps an earlier shape of the writeback field list. DisplayItemXX holds a category and a SQL
 * column name plus several SQL fields that exist only at runtime, and DisplayListXX groups such
 * items with a Settings object and a LookupValueList. Only category and sqlFieldName of each item
 * are serialized. sqlDataTypeRaw, sqlValue, sqlValidValueCheck, sqlValidTableName and
 * sqlValidValuesCache are marked XmlIgnore and are lost on any XML round trip. DisplayListXX
 * offers Get, Set and Add over its items list with List<T> behaviour, throwing
 * ArgumentOutOfRangeException for an index outside 0 to Count − 1, and it writes each item as a
 * repeated "DisplayItems" element.
 */
using System; 
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    // XX prefix indicates deprecation/deprecated - this is a representation of the user interface elements for the write-back module, it was the first version of the user interface for
    // administrative configuration of write-back fields, it is not used in the current version of the application but is included as a reference for how the user interface was designed and how the write-back fields were configured in the user interface.
    // note that the write-back editor is using a different approach to representing filed configuration in the write-back table, the write-back fields table,
    // this approach is not reflected in the data types used by the user interface elements, which is why there is a separate type for display items in the write-back fields table.  The write-back fields table is the source of truth for the write-back field columns,
    // the access of the query resource is abstracted away but it is live and is presented from the development database via the API, this is how we provide a consistent interface for the development process, it is a live mapping of the actual database schema, not a separate copy of the schema that needs to be kept in sync manually.  The use of the write-back fields table as the source of truth allows us to avoid many of the synchronization issues that arise when trying to maintain a separate copy of the schema in the database administration application.
    [Serializable, XmlType("WritebackDisplayItemXX", Namespace = "Types.WriteBack")]
    public class DisplayItemXX
    {
        /// <summary>
        /// The enum has its own XML type name, separate from DisplayItem.Category, so both enums
        /// can appear in one serialized document without their names clashing even though their
        /// members match; None (0) is the value a new item starts with.
        /// </summary>
        [Serializable, XmlType("WritebackDisplayItemXXCategory", Namespace = "Types.WriteBack")]
        public enum Category { None = 0, Field = 1, Folder = 2 }

        // Indicates the type of editor to be used when working with this presentation item
        public Category category = Category.None;

        // this needs to be populated with the exact name of the column as it appeats in the actual write-back table column names for full compatibility
        public string sqlFieldName = "";

        // The data type in the actual database
        [XmlIgnore]
        public string sqlDataTypeRaw = "";

        // the value of the field - not serialized - used at runtime - business logic stuff
        [XmlIgnore]
        public string sqlValue = "";

        // indicates whether this field has a valid value check, from the WriteBackFields table
        [XmlIgnore]
        public string sqlValidValueCheck = "";

        // indicates the table name to be used for the valid value check, from the WriteBackFields table
        [XmlIgnore]
        public string sqlValidTableName = "";

        // cache element for the valid values once resolved (due to querying)
        [XmlIgnore]
        public string sqlValidValuesCache = "";

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public DisplayItemXX() { }
    }

    // this is a presentation class for the write-back module, it is distinct from the DisplayList type, which is used to represent the user interface configuration for write-back tables and fields, it is not used in the current version of the application
    // but is included as a reference for how the user interface was designed and how the write-back fields were configured in the user interface.
    // note that the write-back editor is using a different approach to representing filed configuration in the write-back table, the write-back fields table,
    // this approach is not reflected in the data types used by the user interface elements, which is why there is a separate type for display items in the
    // write-back fields table.  The write-back fields table is the source of truth for the write-back field columns, the access of the query resource is abstracted away but
    // it is live and is presented from the development database via the API, this is how we provide a consistent interface for the development process, it is a live mapping of the
    // actual database schema, not a separate copy of the schema that needs to be kept in sync manually.  The use of the write-back fields table as the source of truth allows us to
    // avoid many of the synchronization issues that arise when trying to maintain a separate copy of the schema in the database administration application.
    [Serializable, XmlType("WritebackDisplayListXX", Namespace = "Types.WriteBack")]
    public class DisplayListXX
    {
        // Represents the configuration settings for the write-back module, serialized for preservation - this is not used in application communication with the framework but it may be useful here if the editor is to be enhanced in the future
        public Settings settings = new Settings();

        // Represents the LOV for a field configuration form - this is not used in application communication with the framework but it may be useful here if the editor is to be enhanced in the future
        public LookupValueList lookupValueList = new LookupValueList();

        // Used for default presentation drive, this are the actual WriteBackFields configurations (field, description, ordinal etc) that are used to drive the actions of the save process and
        // the allowed values list maintanence. This does not reflect a save but rather it informs the WriteBack page what to show or how configure fields for submission to write back into the SQL database.
        [XmlElement("DisplayItems")]
        public List<DisplayItemXX> items = new List<DisplayItemXX>();

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public DisplayListXX() { }

        /// <summary>
        /// Retrieves the display item at the specified index in the items list, presenting the write-back configuration for a field or folder
        /// </summary>
        /// <param name="index"></param>
        public DisplayItemXX Get(int index) { return items[index]; }

        /// <summary>
        /// Sets the display item at the specified index in the items list, allowing for modifications to the write-back configuration of a field or folder
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Set(int index, DisplayItemXX item) { items[index] = item; }

        /// <summary>
        /// Adds a new display item to the items list, allowing for the addition of new write-back configurations for fields or folders
        /// </summary>
        /// <param name="item"></param>
        public void Add(DisplayItemXX item) { items.Add(item); }
    }
}
