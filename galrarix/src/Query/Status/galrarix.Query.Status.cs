/*
 * Holds query status messages for XML serialization. An Item carries a category, constraint, code,
 * message and details, and a List collects Items in insertion order, writing them as StatusItem
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using CD = System.Collections.Specialized.ListDictionary;
using galrarix.Library;
using galrarix.Debug;

using EventLogEntryType = System.Diagnostics.EventLogEntryType;
using DictionaryEntry = System.Collections.DictionaryEntry;
using Console = System.Console;

namespace galrarix.Query.Status
{
    #region Enums - None
    #endregion

    #region Classes


    /// <summary>
    /// One status message for a query, with category, code, message and details.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Status", TypeName = "QueryStatusItem")]
    public class Item
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild an Item, and this one
        /// leaves every string empty.
        /// </summary>
        public Item()
        {
        }
        /// <summary>
        /// Leaves constraint at its default value, and a null argument replaces the empty-string
        /// default.
        /// </summary>
        public Item(galrarix.Query.Status.Category category, string code, string message, string details)
        {
            this.category = category;
            this.code = code;
            this.message = message;
            this.details = details;

        }

        public galrarix.Query.Status.Category category;
        public galrarix.Query.Status.Constraint constraint;
        public string message = "";
        public string code = "";
        public string details = "";

     
    }
    /// <summary>
    /// Status messages, each written as a StatusItem element.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Status", TypeName = "QueryStatusList")]
    public class List
    {
        public List()
        {
        }

        /// <summary>
        /// With XmlElement the items are written directly as sibling StatusItem elements, with no
        /// wrapping items element.
        /// </summary>
        [XmlElement("StatusItem")]
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        #region Indexers

        [XmlIgnore()]
        public Item this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the underlying
            // list.
            get { return items[index]; }
            set { items[index] = value; }
        }

        #endregion

        #region Methods 
        /// <summary>
        /// Null items and duplicates are accepted as they are.
        /// </summary>
        public void Add(Item statusItem)
        {
            items.Add(statusItem);
        }
         #endregion

   }

    #endregion
}
