/*
 * Plain data containers that the query builder's web layer serializes to XML and JSON for display.
 * They cover filtered items, union items with total modes, sort items with grouping options, and a
 * tree of select nodes with a separate list of expand/collapse states. Every type has a
 * parameterless constructor and public fields, which XmlSerializer needs. The nested enums carry a
 * StringEnumConverter so JSON shows their names instead of their numbers. Only
 * DisplayOutputUnionItem has behaviour: it compares by sortIndex so a list of them can be sorted.
 */
using System.Collections.Generic;

namespace galrarix.WebApp.QueryBuilder
{
	#region Section

		#region DisplayOutputFilteredItem

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputFilteredItem")]
		public class DisplayOutputFilteredItem
		{
			/// <summary>
			/// The XmlType attribute gives this enum the XML type name
			/// DisplayOutputFilteredItem.GroupOptions instead of its own name, so XML readers must
			/// use that name.
			/// </summary>
			[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
			[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputFilteredItem.GroupOptions")]
			public enum Category {None, Filtered, Dynamic}

			public int index;
			public int filterIndex;
			public string caption = "";
			public string name = "";
			public string icon = "";

			public DisplayOutputFilteredItem()
			{
			}

			/// <summary>
			/// Parameters come in the order name then caption, which differs from the field order,
			/// so callers passing two strings positionally must keep that order.
			/// </summary>
			public DisplayOutputFilteredItem(int index, int filterIndex, string name, string caption, string icon)
			{
				this.index = index;
				this.filterIndex = filterIndex;
				this.caption = caption;
				this.name = name;
				this.icon = icon;
			}
		}

		#endregion

		#region DisplayOutputFiltered

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputFiltered")]
		public class DisplayOutputFiltered
		{
			/// <summary>
			/// Starts as an empty list, so a new wrapper serializes with no items instead of null.
			/// </summary>
			public List<DisplayOutputFilteredItem> items = new List<DisplayOutputFilteredItem>();

			public DisplayOutputFiltered()
			{
			}
		}

		#endregion

	#endregion
	#region Union

		#region DisplayOutputUnionItem

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputUnionItem")]
		public class DisplayOutputUnionItem : System.IComparable<DisplayOutputUnionItem>
		{
			[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
			[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputUnionItem.totalMode")]
			public enum TotalMode
			{
				ShowTotalInclude, 
				ShowTotalExclude,
				HideTotalInclude,
				HideTotalExclude
			};

			/// <summary>
			/// A fresh Guid is made on every construction, including by the parameterless
			/// constructor during deserialization, before any stored ID is written over it; the
			/// other constructor replaces it with the given value.
			/// </summary>
			public System.Guid ID = System.Guid.NewGuid();

			public string code = "";

			public string description = "";

			public int index;

			public TotalMode totalMode;

			public bool enabled = true;

			public string totalCaption = "";

			public int sortIndex;

			public bool showGrandTotal = true;

			public string grandTotalCaption = "";

			public galrarix.Query.Command.Item queryItem;

			public DisplayOutputUnionItem()
			{
			}

			/// <summary>
			/// sortIndex is seeded from index, so a new item sorts at its original position until
			/// sortIndex is changed. showGrandTotal and grandTotalCaption are not parameters and
			/// keep their defaults of true and empty.
			/// </summary>
			public DisplayOutputUnionItem(System.Guid ID, string code, string description, TotalMode totalMode, bool enabled, string totalCaption, galrarix.Query.Command.Item queryItem, int index)
			{
				this.index = index;
				this.ID = ID;
				this.code = code;
				this.description = description;
				this.totalMode = totalMode;
				this.enabled = enabled;
				this.totalCaption = totalCaption;
				this.queryItem= queryItem;
				this.sortIndex = index;
			}

			/// <summary>
			/// Orders ascending by sortIndex alone: items with sortIndex 2, 0, 1 sort to 0, 1, 2.
			/// other must not be null, since its field is read directly. Equal sortIndex values
			/// compare as 0, and List.Sort does not keep their original order.
			/// </summary>
			public int CompareTo(DisplayOutputUnionItem other)
			{
				return this.sortIndex.CompareTo(other.sortIndex);
			}
		}

		#endregion

		#region DisplayOutputUnions

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputUnions")]
		public class DisplayOutputUnions
		{
			public List<DisplayOutputUnionItem> items = new List<DisplayOutputUnionItem>();

			public DisplayOutputUnions()
			{
			}
		}

		#endregion

	#endregion
	#region Sorting

		#region DisplayOutputSortItem

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputSortItem")]
		public class DisplayOutputSortItem
		{
			[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
			[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputSortItem.GroupOptions")]
			public enum GroupOptions{None, Basic, Expand, Collapse}

			public int index;
			public int outputIndex;
			public string caption = "";
			public string icon = "";
			public string iconAsc = "";
			public string iconDesc = "";
			public bool ascending = true;

			public int sortIndex;

			/// <summary>
			/// Defaults to None, so items built by either constructor have no grouping until this
			/// is set.
			/// </summary>
			public GroupOptions groupOptions = GroupOptions.None;

			public DisplayOutputSortItem()
			{
			}

			/// <summary>
			/// Leaves ascending true, every icon string empty, sortIndex 0 and groupOptions None.
			/// </summary>
			public DisplayOutputSortItem(int index, int outputIndex, string caption)
			{
				this.index = index;
				this.outputIndex = outputIndex;
				this.caption = caption;
			}
		}

		#endregion

		#region DisplayOutputSorting

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplayOutputSorting")]
		public class DisplayOutputSorting
		{
			public List<DisplayOutputSortItem> items = new List<DisplayOutputSortItem>();

			public DisplayOutputSorting()
			{
			}
		}

		#endregion
		#endregion
		#region Select

		#region DisplaySelectNode

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplaySelectNode")]
		public class DisplaySelectNode
		{
			[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
			[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplaySelectNode.State")]
			public enum State{Leaf, Load, Expanded, Collapsed}

			public int id;
			public string codePath = "";
			public string caption = "";
			public string icon = "";
			public string style = "";
			/// <summary>
			/// expanded and state are separate fields, and nothing in this class keeps them in
			/// agreement.
			/// </summary>
			public bool expanded = false;
			public State state = State.Leaf;

			/// <summary>
			/// Unlike the wrapper lists, this starts null, so code walking the tree must test for
			/// null before reading child nodes.
			/// </summary>
			public List<DisplaySelectNode> items;

			public DisplaySelectNode()
			{
			}

			/// <summary>
			/// Leaves items null, expanded false and state Leaf, so the new node has no children
			/// list until one is assigned.
			/// </summary>
			public DisplaySelectNode(int id, string codePath, string caption, string icon, string style)
			{
				this.caption = caption;
				this.codePath = codePath;
				this.icon = icon;
				this.style = style;
				this.id = id;
			}
		}

		#endregion

		#region DisplaySelectNodeStateItem

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplaySelectNodeStateItem")]
		public class DisplaySelectNodeStateItem
		{
			[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
			[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplaySelectNodeStateItem.State")]
			public enum State{Expand, Collapse}
			
			public string codePath = "";
			/// <summary>
			/// A new entry defaults to Collapse.
			/// </summary>
			public State state = State.Collapse;

			public DisplaySelectNodeStateItem()
			{
			}
		}

		#endregion

		#region DisplaySelectNodeStateList

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplaySelectNodeStateList")]
		public class DisplaySelectNodeStateList
		{
			public List<DisplaySelectNodeStateItem> items = new List<DisplaySelectNodeStateItem>();

			public DisplaySelectNodeStateList()
			{
			}
		}

		#endregion

		#region DisplaySelectList

		[System.Serializable]
		[System.Xml.Serialization.XmlType(Namespace="WebApp.QueryBuilder", TypeName="DisplaySelectList")]
		public class DisplaySelectList
		{
			public List<DisplaySelectNode> items = new List<DisplaySelectNode>();
			/// <summary>
			/// Holds expand/collapse entries beside the node list in the same object; both start
			/// empty, so a fresh list serializes with no nodes and no states.
			/// </summary>
			public DisplaySelectNodeStateList state = new DisplaySelectNodeStateList();

			public DisplaySelectList()
			{
			}
		}

		#endregion

	#endregion

}
