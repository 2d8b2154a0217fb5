/*
 * Keeps the writeback Settings for many tables in one list, with List<T> pass-through members for
 * index access, adding, removing and clearing, and Find to pick the entry for a product and table
 * pair. Nothing prevents two entries for the same pair; Find returns the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    // represents a collection of Settings objects for a registry of write-back tables
    [Serializable, XmlType("WritebackSettingsList", Namespace = "Types.WriteBack")]
    public class SettingsList
    {
        // stores the collection of Settings objects for the registry of write-back tables.
        public List<Settings> items = new List<Settings>();

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        public SettingsList()
        {
        }

        /// <summary>
        /// Convenience indexer to access the t settings objects in the list directly
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [XmlIgnore]
        public Settings this[int index]
        {
            // An index outside 0 to items.Count − 1 throws ArgumentOutOfRangeException, and the
            // setter cannot append.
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
        /// Rerurns the write-back settings at the specified index in the settings items collection
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Settings Get(int index) { return items[index]; }

        /// <summary>
        /// Sets the write-back settings at the specified index in the settings items collection
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Set(int index, Settings item) { items[index] = item; }

        /// <summary>
        /// Adds a new write-back setting to the end of the settings items collection
        /// </summary>
        /// <param name="item"></param>
        public void Add(Settings item) { items.Add(item); }

        /// <summary>
        /// Removes the specified write-back setting from the settings items collection
        /// </summary>
        /// <param name="item"></param>
        public void Remove(Settings item) { items.Remove(item); }

        /// <summary>
        /// Clears all write-back settings from the settings items collection, effectively resetting the collection to empty
        /// </summary>
        public void Clear() { items.Clear(); }

        /// <summary>
        /// Finds a Settings object in the items list by matching both the product code and table code, returns null if not found
        /// </summary>
        /// <param name="productCode">The product code to search for</param>
        /// <param name="tableCode">The table code to search for</param>
        /// <returns>The matching Settings object, or null if no match is found</returns>
        public Settings Find(string productCode, string tableCode)
        {
            // Both codes must match, ignoring case under ordinal rules, so "fin" and "gl" find an
            // entry stored as "FIN" and "GL". The scan runs in list order and the first hit wins.
            // A null productCode or tableCode argument matches nothing, while an entry whose own
            // code is null would throw here.
            for (int i = 0; i < items.Count; i++)
                if (items[i].productCode.Equals(productCode, StringComparison.OrdinalIgnoreCase) &&
                    items[i].tableCode.Equals(tableCode, StringComparison.OrdinalIgnoreCase))
                    return items[i];
            // null means no entry has that pair, which is always the result on an empty list.
            return null;
        }
    }
}
