/*
 * Provides XML-serializable containers for field items. List wraps a generic list of Item written
 * as repeated FieldItem elements, with an indexer for direct access. HierarchyNode forms a tree in
 * which each node carries a category, ID, code, codePath, an optional fieldItem and child nodes,
 * and Hierarchy holds the root nodes. Add and Remove just forward to the underlying lists, so
 * duplicates are allowed and Remove drops only the first matching entry.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Field {

	[Serializable()]
	[XmlType(Namespace = "Types.Field", TypeName = "FieldList")]
	public class List {
		/// <summary>
		/// Required for XmlSerialization
		/// </summary>
		public List() {
		}
		/// <summary>
		/// Items are written directly as FieldItem elements with no wrapping element.
		/// </summary>
		[XmlElement("FieldItem")]
		public System.Collections.Generic.List<Types.Field.Item> items = new System.Collections.Generic.List<Types.Field.Item>();
		/// <summary>
		/// Ignored by the serializer so the items are not written twice; an out-of-range index
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		[XmlIgnore()]
		public Types.Field.Item this[int index] {
			get {
				return this.items[index];
			}
			set {
				this.items[index] = value;
			}
		}
		public void Add(Types.Field.Item xitem) {
			this.items.Add(xitem);
		}
		public void Remove(Types.Field.Item xitem) {
			this.items.Remove(xitem);
		}
	}
	[Serializable()]
	[XmlType(Namespace = "Types.Hierarchy", TypeName = "HierarchyNode")]
	public class HierarchyNode {
		/// <summary>
		/// Required for XmlSerialization
		/// </summary>
		public HierarchyNode() {
		}
		[XmlAttributeAttribute("cat")]
		public HierarchyCategory category;
		/// <summary>
		/// There is no default, so ID stays Guid.Empty unless set by the four-argument constructor,
		/// assignment or deserialization.
		/// </summary>
		[XmlAttributeAttribute()]
		public Guid ID;
		[XmlAttributeAttribute()]
		public string code = "";
		[XmlAttributeAttribute()]
		public string codePath = "";
		public string description;
		public bool accessDenied;
		public bool visible = true;
		public string iconKey = "";

		public Types.Field.Item fieldItem;
		public System.Collections.Generic.List<Types.Field.HierarchyNode> nodes = new System.Collections.Generic.List<Types.Field.HierarchyNode>();

		public HierarchyNode(HierarchyCategory category, Guid ID, string code, string description) {
			this.category = category;
			this.ID = ID;
			this.code = code;
			this.description = description;
		}
		public void Add(Types.Field.HierarchyNode xNode) {
			this.nodes.Add(xNode);
		}
		public void Remove(Types.Field.HierarchyNode xNode) {
			this.nodes.Remove(xNode);
		}
	}
	[Serializable()]
	[XmlType(Namespace = "Types.Field", TypeName = "FieldHierarchy")]
	public class Hierarchy {
		/// <summary>
		/// Top-level nodes; deeper levels live in each node's own nodes list.
		/// </summary>
		public System.Collections.Generic.List<Types.Field.HierarchyNode> nodes = new System.Collections.Generic.List<Types.Field.HierarchyNode>();
		/// <summary>
		/// Required for XmlSerialization
		/// </summary>
		public Hierarchy() {
		}
		public void Add(Types.Field.HierarchyNode xNode) {
			this.nodes.Add(xNode);
		}
		public void Remove(Types.Field.HierarchyNode xNode) {
			this.nodes.Remove(xNode);
		}
	}
}
