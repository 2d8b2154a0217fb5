/*
 * Defines the serializable shapes that carry query results and filter settings. A filter pane is a
 * list of string-valued items plus a map of integers, sort entries are ordered by the size of
 * their sort value, and three packet types bundle a result set, a single row or a lookup command
 * with a status item. Beyond copying a filter item and comparing sort items, the types hold data
 * only. Each class carries an XmlType in the Query.Data namespace, so XmlSerializer writes it
 * under a fixed type name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using galrarix.Library;
using galrarix.Debug;

using CD = System.Collections.Specialized.ListDictionary;
using Dictionary = System.Collections.Generic.Dictionary<string, string>;

using galrarix.Query;

namespace galrarix.Query.Data
{
    #region Enums - None
    #endregion

    #region Classes


    /// <summary>
    /// Holds one int per filter pane property, plus other. Each starts at -1, so an entry that was
    /// never assigned differs from any zero or positive value.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataFilterPaneMap")]
    public class FilterPaneMap
    {
        public int header = -1;
        public int comments = -1;
        public int caption = -1;
        public int code = -1;
        public int filterName = -1;
        public int component = -1;
        public int state = -1;
        public int format = -1;
        public int active = -1;
        public int attributes = -1;
        public int tooltip = -1;
        public int icon = -1;
        public int content = -1;
        public int css = -1;
        public int url = -1;
        public int other = -1;

    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataFilterPaneItem")]
    public class FilterPaneItem
    {
        /// <summary>
        /// Copies only header, filterName, component, state, format and attributes, and copies
        /// comments only when groupItemIndex is 0. Every other field keeps its default, so a clone
        /// made for index 2 starts inactive, unlocked, not hidden, with empty comments, caption,
        /// code and filter values and an empty referenceList.
        /// </summary>
        public FilterPaneItem Clone(int groupItemIndex)
        {
            FilterPaneItem other = new FilterPaneItem();

            other.header = header;
            if (groupItemIndex == 0)
                other.comments = comments;
            other.filterName = filterName;
            other.component = component;
            other.state = state;
            other.format = format;
            other.attributes = attributes;
            return other; 
        } 

        public bool active;
        public bool locked;
        public bool hidden; 
        public string header = "";
        public string comments = "";
        public string caption = "";
        public string code = "";
        public string filterName = "";
        public string component = "";
        public string state = "";
        public string format = "";
        public string attributes = "";
        public string tooltip = "";
        public string icon = ""; 
        public string content = "";
        public string css = ""; 
        public string url = "";
        public string filterValue1 = ""; 
        public string filterValue2 = "";
        public string referenceList = ""; 

    }
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataFilterPaneList")]
    public class FilterPaneList
    {
        /// <summary>
        /// Reads and writes the items list directly, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException. XmlIgnore leaves the items list and map as the serialized
        /// content.
        /// </summary>
        [XmlIgnore()]
        public FilterPaneItem this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public System.Collections.Generic.List<FilterPaneItem> items = new System.Collections.Generic.List<FilterPaneItem>();

        public FilterPaneMap map = new FilterPaneMap(); 

    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataSortItem")]
    public class SortItem : IComparable<SortItem> 
    {
        /// <summary>
        /// Orders by absolute value, so the sign never affects order. For sort values -2 and 1, the
        /// item with 1 comes first because 1 &lt; 2, and a sort of 0 precedes every non-zero one.
        /// Values 3 and -3 compare equal, and List.Sort gives no fixed order between such items.
        /// </summary>
        public int CompareTo(SortItem other)
        {
            return Math.Abs(this.sort).CompareTo(Math.Abs(other.sort)); 
        } 

        public int sort;
        public int outputIndex;
    }
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataSortList")]
    public class SortList
    {
        /// <summary>
        /// XmlElement writes each entry as a SortItem element directly under the list, with no
        /// wrapping items element.
        /// </summary>
        [XmlElement("SortItem")]
        public System.Collections.Generic.List<SortItem> items = new System.Collections.Generic.List<SortItem>();
        public SortList()
        {
        }
        /// <summary>
        /// Appends with no duplicate check and keeps no order; ordering comes from CompareTo when a
        /// caller sorts.
        /// </summary>
        public void Add(SortItem sortItem)
        {
            items.Add(sortItem);
        }

    }


    /// <summary>
    /// dataResults starts null while queryStatus is created up front, so a default-built packet
    /// always has a status object to read. The compressed and encrypted flags are only carried
    /// here; nothing in this class acts on them.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataPacket")]
    public class Packet 
    {
        public galrarix.Query.Data.Results dataResults;
        public galrarix.Query.Status.Item queryStatus = new galrarix.Query.Status.Item();
        public bool compressedData;
        public bool encryptedData;
     
    }

    /// <summary>
    /// Unlike Packet and PacketLookup, both fields start null here, including queryStatus.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataPacketSingleRow")]
    public class PacketSingleRow
    {
        public galrarix.Query.Data.RowItem rowResults;
        public galrarix.Query.Status.Item queryStatus;
    }

    /// <summary>
    /// Pairs a result set with the command item that produced the lookup. As in Packet, only
    /// queryStatus is pre-created.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Data", TypeName = "QueryDataPacketLookup")]
    public class PacketLookup
    {
        public PacketLookup()
        {
        }

        public galrarix.Query.Data.Results dataResults;
        public galrarix.Query.Command.Item lookupQueryItem;
        public galrarix.Query.Status.Item queryStatus = new galrarix.Query.Status.Item();
    }
    #endregion
}
