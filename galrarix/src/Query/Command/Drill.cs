/*
 * Holds an ordered, serializable list of drill items for a query, with index access, add, remove
 * and clear. It can look an item up by code or by ID. The ID search can also walk nested
 * subqueries, where each item's queryItem carries its own drill list. Packet pairs a user session
 * ID with a query item.
 */
using galrarix.Library;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Query.Command {

	/// <summary>
	/// The query drills through list and the items at a specific level.
	/// </summary>
	[Serializable()]
	[XmlType (Namespace = "Query", TypeName = "QueryDrill")]
	public class Drill {
		/// <summary>
		/// Each list entry serializes as a repeated QueryDrillThroughItem element rather than
		/// inside a wrapper element.
		/// </summary>
		[XmlElement("QueryDrillThroughItem")]
		public List<DrillItem> items = new List<DrillItem>();

		public Drill() {
		}

		/// <summary>
		/// Indexer is skipped by XML and JSON serialization so only the items field is written;
		/// out-of-range indexes throw like the list.
		/// </summary>
		[XmlIgnore]
		[JsonIgnore]
		public DrillItem this[int index] {
			get {
				return items[index];
			}
			set {
				items[index] = value;
			}
		}

		public DrillItem Get(int index) {
			return items[index];
		}
		public void Set(int index, DrillItem item) {
			items[index] = item;
		}
		public void Add(DrillItem drillItem) {
			items.Add(drillItem);
		}
		public void Remove(DrillItem drillItem) {
			items.Remove(drillItem);
		}
		public void Clear() {
			items.Clear();
		}

		/// <summary>Searches the list for a drill of a given code and returns it, or null if not found</summary>
		public DrillItem Find (string code) {
			foreach (var drill in items) {
				// Lowering both sides makes the match case-insensitive, so "ABC" finds an item
				// coded "abc"; the first match in list order wins.
				if (drill.code.ToLower().Equals(code.ToLower())) return drill;
			}
			return null;
		}

		/// <summary>Searches the list for a drill of a given ID and returns it, or null if not found</summary>
		public DrillItem Find(Guid ID, bool searchSubQueries) {
			// Direct items are checked in full before any nesting, so a top-level match is
			// returned even if a nested item shares the ID.
			foreach (var drill in items) {
				if (drill.ID.Equals(ID)) return drill;
			}
			if (searchSubQueries) {
				foreach (var drill in items) {
					DrillItem foundDrill;
					// Only items that actually carry a nested drill list are searched recursively.
					if (drill.queryItem != null && drill.queryItem.drill != null) {
						if (FindRecursive(ID, drill, out foundDrill)) {
							return foundDrill;
						}
					}
				}
			}
			return null;
		}

		/// <summary>Search subqueries for any of their drills with the unique ID</summary>
		public bool FindRecursive (Guid ID, DrillItem parentDrillItem, out DrillItem foundDrillItem) {
			// The out value starts as null so a failed search always reports null.
			foundDrillItem = null;
			if (parentDrillItem.queryItem == null) return false;
			if (parentDrillItem.queryItem.drill == null) return false;
			if (parentDrillItem.queryItem.drill.items.Count <= 0) return false;
			foreach (var drill in parentDrillItem.queryItem.drill.items) {
				if (drill.ID.Equals(ID)) {
					foundDrillItem = drill;
					return true;
				}
				// Depth-first: a nested match under an earlier item is returned before later
				// siblings are checked.
				if (drill.queryItem != null && drill.queryItem.drill != null && FindRecursive(ID, drill, out foundDrillItem)) return true;
			} 
			return false;
		}

	}

	/// <summary>The data structure of a query packet</summary>
	[Serializable()]
	[XmlType (Namespace = "Query", TypeName = "QueryCommandPacket")]
	public class Packet {
		public Guid userSessionID;
		public Item queryItem;
		public Packet () {
		}
		public Packet (Guid userSessionID, Item queryItem) {
			this.userSessionID = userSessionID;
			this.queryItem = queryItem;
		}
	}

}
