/*
 * Holds the allowed values for a writeback field as code and description pairs. LookupValueItem is
 * a plain pair. LookupValueList keeps the pairs in items and passes straight through to List<T>
 * with an indexer and Get, Set, Insert, Add, Remove and Clear, with no duplicate, null or range
 * checks of its own. The list keeps the order callers built; nothing here sorts it or looks values
 * up by code. In XML each pair is written as a repeated "Items" element, with code and description
 * as child elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace galrarix.Types.Writeback
{
    // allowed value for the field, which includes both the code and description of the value, as well as any metadata
    // about the value itself and how it should be displayed in the UI
    [Serializable, XmlType("WritebackLookupValueItem", Namespace = "Types.WriteBack")]
    public class LookupValueItem
    {
        // represents the unique input value for the code column, which is used to identify the specific value for the field
        public string code = "";

        // represents the text display value for the description column, which can be used to show a human-readable description of the value in the UI.
        public string description = "";

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public LookupValueItem() { }

        // This constructor allows for the creation of a LookupValueItem object with specific values for code and description, which can be useful when creating a lookup value item that needs to be initialized with certain information right away.
        public LookupValueItem(string code,string description)
        {
            // Values are stored as given; a null code or description replaces the "" default and
            // stays null.
            this.code = code;
            this.description = description;
        }
    }

    // registry to allow declaring the entire range of valid values for a particular field
    [Serializable, XmlType("WritebackLookupValueList", Namespace = "Types.WriteBack")]
    public class LookupValueList
    {
        // represents the collection of lookup value items that make up the valid values for the field, where each item includes both the code and
        // description of the value, as well as any metadata about the value itself and how it should be displayed in the UI.
        [XmlElement("Items")]
        public List<LookupValueItem> items = new List<LookupValueItem>();

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public LookupValueList() { }

        /// <summary>
        /// Gets or sets the lookup value at whatever index is provided - this is a convenience property to allow for easy access to
        /// individual lookup value items in the list without needing to use the Get and Set methods directly.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [XmlIgnore]
        public LookupValueItem this[int index]
        {
            // Index access goes straight to items. An index below 0 or not less than items.Count
            // throws ArgumentOutOfRangeException, and the getter returns the stored item itself,
            // so edits to it change the list's entry.
            get
            {
                return items[index];
            }
            // The setter only replaces an existing position; Add, or Insert with index equal to
            // items.Count, is needed to grow the list.
            set
            {
                items[index] = value;
            }
        }
        
        /// <summary>
        /// returns the lookup value item at the specified index in the items collection. This method provides a convenient way to retrieve individual lookup value items from the list without
        /// needing to use the indexer directly.
        /// </summary>
        /// <param name="index"></param>
        public LookupValueItem Get(int index) { return items[index]; }
        
        /// <summary>
        /// Sets the lookup value item at the specified index in the items collection. This method provides a convenient way to update individual lookup value items in the list without needing to use
        /// the indexer directly.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Set(int index, LookupValueItem item) { items[index] = item; }
        
        /// <summary>
        /// Inserts a lookup value item at the specified index in the items collection. This method provides a convenient way to insert new lookup value items into the list at a specific position
        /// without needing to use the Add and Set methods separately.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, LookupValueItem item) { items.Insert(index, item); }
        
        /// <summary>
        /// Adds a lookup value item to the items collection. This method provides a convenient way to add new lookup value items to the list without needing to use the Insert method directly.
        /// </summary>
        /// <param name="ValueItem"></param>
        public void Add(LookupValueItem ValueItem) { items.Add(ValueItem); }

        /// <summary>
        /// Removes a lookup value item from the items collection. This method provides a convenient way to remove individual lookup value items from the list without needing to use the Set method directly.
        /// </summary>
        /// <param name="ValueItem"></param>
        public void Remove(LookupValueItem ValueItem) { items.Remove(ValueItem); }
        
        /// <summary>
        /// Clears the items collection of all lookup value items. This method provides a convenient way to remove all lookup value items from the list without needing to use the Remove method for
        /// each individual item.
        /// </summary>
        public void Clear() { items.Clear(); }
    }
}
