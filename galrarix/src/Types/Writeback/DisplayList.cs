/*
 * Holds one writeback table's field list together with its runtime state: the query item it
 * belongs to, the SQL text for commit, delete and uniqueness checks, permission flags, Settings,
 * and two DisplayItem lists. items holds the fields, which FindCodePath, FindCodePathValue and
 * FindCodePathIndex look up by codePath. options holds parameters, such as the batch transaction
 * pair added by BatchTransOptionsAdd, which FindOptionValue and FindOptionSqlValue read back.
 * Every lookup is a linear scan with ordinal, case-sensitive comparison that stops at the first
 * match, so when two entries share a codePath only the earlier one is found. In XML, items and
 * options appear as repeated "DisplayItems" and "OptionsItems" elements.
 */
using galrarix.Library;
using galrarix.Schema;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    /// <summary>
    /// Represents a list of display items that can be written back to the database and the supporting meta-data that defines how those items are to be written back to the database, including the table name
    /// and the specific rows and columns to be updated. Note that this represents a record from the WriteBacklanguage database, any language dependencies are to be injected with run time data from the LDB
    /// specifically descriptions for fields. Descriptions can be defined in the WB layer as overrides for the language data, in which case these take precedence over the LDB data
    /// </summary>
    [Serializable, XmlType("WritebackDisplayList", Namespace = "Types.WriteBack")]
    public class DisplayList
    {
        /// <summary>
        /// Queries versus update - connection management changes from per card versus per action
        /// </summary>
        [Serializable, XmlType("WritebackDisplayListProcessMode", Namespace = "Types.WriteBack")]
        public enum ProcessMode { Auto, Manual, ManualWithValidate }
        /// <summary>
        /// Starts at 0; no member of this class updates it.
        /// </summary>
        public int uniqueKeyCount = 0;
        public galrarix.Connection.Platform platform;
        /// <summary>
        /// Defaults to Auto, the first member of ProcessMode.
        /// </summary>
        public DisplayList.ProcessMode processMode = ProcessMode.Auto;
        /// <summary>
        /// Set only by the one-argument constructor or by direct assignment; null otherwise.
        /// </summary>
        public galrarix.Query.Command.Item queryItem = null;
        public object tag = null;
        public string description = "";
        public string descriptionExt = "";
        public string tableCode = "";
        public string sqlTableName = "";
        public string sqlRowCommit = "";
        public string sqlDelete = "";
        public string sqlRowUniqueCheck = "";
        /// <summary>
        /// The four permission flags all start true, so a list that is never configured allows
        /// access, update, insert and delete; any restriction has to be set to false explicitly.
        /// </summary>
        public bool accessGranted = true;
        public bool allowUpdate = true;
        public bool allowInsert = true;
        public bool allowDelete = true;

        /// <summary>
        /// Actual writeback records...
        /// </summary>
        [XmlElement("DisplayItems")]
        public List<DisplayItem> items = new List<DisplayItem>();

        /// <summary>
        /// Actual parameters...
        /// </summary>
        [XmlElement("OptionsItems")]
        public List<DisplayItem> options = new List<DisplayItem>();

        /// <summary>
        /// Each DisplayList creates its own Settings, which gives that Settings a new random ID and
        /// stage row ID.
        /// </summary>
        public Settings settings = new Settings();
  
        /// <summary>
        /// The parameterless constructor leaves queryItem null; the other stores the given query
        /// item by reference.
        /// </summary>
        public DisplayList() { }
        public DisplayList(galrarix.Query.Command.Item queryItem) { this.queryItem = queryItem; }
        /// <summary>
        /// The indexer is excluded from XML and reaches only items, never options; an index outside
        /// 0 to Count − 1 throws ArgumentOutOfRangeException.
        /// </summary>
        [XmlIgnore]
        public DisplayItem this[int index]
        {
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
        /// returns the data item at the specified code path, or null if not found - useful for checking if a field is configured in the display list and retrieving its value and meta data for processing
        /// </summary>
        /// <param name="codePath"></param>
        public DisplayItem FindCodePath(string codePath)
        {
            // The match is exact, so "Customer.Name" does not find "customer.name".
            foreach (DisplayItem workItem in items)
                if (workItem.codePath.Equals(codePath))
                    return workItem;
            return null;
        }

        /// <summary>
        /// returns the current value of the data item at the specified code path, or null if not found - useful for checking if a field is configured in the display list and retrieving its value for processing
        /// </summary>
        /// <param name="codePath"></param>
        public object FindCodePathValue(string codePath)
        {
            // A null return can mean either that no item has this codePath or that the matching
            // item's value is null; FindCodePath tells the two apart.
            foreach (DisplayItem workItem in items)
                if (workItem.codePath.Equals(codePath))
                    return workItem.value;
            return null;
        }

        /// <summary>
        /// returns the index of the data item at the specified code path, or -1 if not found - useful for checking if a field is configured in the display list
        /// </summary>
        /// <param name="codePath"></param>
        public int FindCodePathIndex(string codePath)
        {
            // Returns the position in items, so the result works with the indexer, Get or Set; -1
            // means no match, including on an empty list.
            for (int c=0; c< items.Count; c++)
                if (items[c].codePath.Equals(codePath))
                    return c;
            return -1;
        }

        /// <summary>
        /// returns the value of the data item at the specified code path in the options list, or null if not found - useful for checking if an option is configured in the display list and retrieving its value
        /// </summary>
        /// <param name="codePath"></param>
        public object FindOptionValue(string codePath)
        {
            // Searches options only, never items, so a code path that exists only in items returns
            // null here.
            foreach (DisplayItem workItem in options)
                if (workItem.codePath.Equals(codePath))
                    return workItem.value;
            return null;
        }

        /// <summary>
        /// pulls the sql value of the data item at the specified code path in the options list, or null if not found - useful for checking if an option is configured in the display list
        /// </summary>
        /// <param name="codePath"></param>
        public string FindOptionSqlValue(string codePath)
        {
            // Returns the item's sqlValue, which DisplayItem marks XmlIgnore, so after
            // deserialization it is "" until set again. Options added by BatchTransOptionsAdd also
            // leave it "", because that method sets only value.
            foreach (DisplayItem workItem in options)
                if (workItem.codePath.Equals(codePath))
                    return workItem.sqlValue;
            return null;
        }

        /// <summary>
        /// returns the data item at the specified index in the items list - useful for iterating through the items and working with them directly
        /// </summary>
        /// <param name="index"></param>
        public DisplayItem Get(int index) { return items[index]; }
        /// <summary>
        /// sets the data item at the specified index in the items list - useful for updating the items list and working with them directly
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Set(int index, DisplayItem item) { items[index] = item; }
        /// <summary>
        /// adds a data item to the items list - useful for building the items list and adding new items to it.
        /// </summary>
        /// <param name="item"></param>
        public void Add(DisplayItem item) { items.Add(item); }
        /// <summary>
        /// removes a data item from the items list - useful for removing items from the items list and working with the list directly.
        /// </summary>
        /// <param name="item"></param>
        public void Remove(DisplayItem item) { items.Remove(item); }

        /// <summary>
        /// clears all data items from the items list - useful for resetting the items list and working with a fresh list of items.
        /// </summary>
        public void Clear() { items.Clear(); }

        /// <summary>
        /// adds the batch transaction stage and id options to the options list
        /// </summary>
        public void BatchTransOptionsAdd(string stage,string transID)
        {
            // Adds two new option items, "BatchTransStage" holding stage and then "BatchTransId"
            // holding transID. Existing entries are not checked: calling the method twice leaves
            // four items, and FindOptionValue keeps returning the first pair. Only codePath and
            // value are set; every other member stays at its DisplayItem default.
            DisplayItem workItem = new DisplayItem();
            workItem.codePath = "BatchTransStage";
            workItem.value = stage;
            options.Add(workItem);

            workItem = new DisplayItem();
            workItem.codePath = "BatchTransId";
            workItem.value = transID;
            options.Add(workItem);
        }

        
    }
}
