/*
 * Provides general-purpose containers. Item is a flat record with spare string, int and object
 * slots; List wraps a List of Item with lookups by ID and by case-insensitive code; HierarchyNode
 * is a tree of coded nodes, each holding decimal values and a text buffer. A HierarchyNode root
 * can roll leaf values up into their ancestors (CalTotals), append those totals to parent buffers
 * as JSON members (AddJsonTotalValuesToBuf) and write the tree as JSON text (BuildJsonBuf). For
 * the JSON to show rolled-up totals, the three calls must run in that order. Every lookup is
 * linear and returns the first match.
 */
using System;
using galrarix.Library;

namespace galrarix.Schema.GeneralList
{
	/// <summary>
	/// Sorting compares code with string.CompareTo, which uses the current culture, while List's
	/// lookups use ordinal case-insensitive matching, so the two can disagree on whether codes are
	/// equal.
	/// </summary>
	public class Item : System.IComparable<Item>
	{
        public System.Guid ID = System.Guid.NewGuid();
        public string description = "";
        public string code = "";
        public string other = "";
        public string other2 = "";
        public string other3 = "";
        public string other4 = "";
        public bool other5 = false;
        public object tag;
        public int index = 0;
        public int index2 = 0;

        public bool enabled = true;

        public Item() { }

        public Item(string code) {
            this.code = code;
        }

        public Item(string code, string other) {
            this.code = code;
            this.other = other;
        }

        public Item(string code, string description, object tag) {
            this.code = code;
            this.description = description;
            this.tag = tag;
        }

        public Item(string code, string description, string other, string other2, string other3) {
            this.code = code;
            this.description = description;
            this.other = other;
            this.other2 = other2;
            this.other3 = other3;
        }

		/// <summary>
		/// The only constructor that takes the caller's ID; every other one keeps the fresh Guid.
		/// </summary>
		public Item(System.Guid ID, string code, string description, object tag) {
            this.ID = ID;
            this.code = code;
            this.description = description;
            this.tag = tag;
        }

        public Item(string code, int index, object tag) {
            this.code = code;
            this.index = index;
            this.tag = tag;
        }

        public Item(string code, string description, int index, int index2) {
            this.code = code;
            this.description = description;
            this.index = index;
            this.index2 = index2;
        }

        /// <summary>
        /// Shows description, which the constructors taking only code, code and other, or code,
        /// index and tag leave empty, so those items display as blank text.
        /// </summary>
        public override string ToString() {
            return description;
        }

        #region IComparable<Item> Members

        public int CompareTo(Item other) {
            return code.CompareTo(other.code);
        }

        #endregion
    }

    public class List
    {
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        [System.Xml.Serialization.XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public bool Remove(Item xitem) {
            return items.Remove(xitem);
        }

        /// <summary>
        /// Removes the first item with that ID; returns false when none is found.
        /// </summary>
        public bool Remove(System.Guid ID) {
            Item xitem;
            if (FindID(ID, out xitem)) {
                return items.Remove(xitem);
            }
            return false;
        }

        public void Add(Item xitem) {
            items.Add(xitem);
        }

        public bool FindID(System.Guid ID, out Item xitem) {
            foreach (Item i in items) {
                if (i.ID.Equals(ID)) {
                    xitem = i;
                    return true;
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// Returns the item's index field, not its position in the list. For example, an item coded
        /// "M" with index 3 gives 3 for "m"; defaultValue is returned when no code matches.
        /// </summary>
        public int FindCodeGetIndex(string code, int defaultValue) {
            foreach (Item i in items) {
                if (i.code.Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                    return i.index;
                }
            }

            return defaultValue;
        }

        public bool FindCode(string code) {
            Item xitem;
            return FindCode(code, out xitem);
        }

        public bool FindCode(string code, out Item xitem) {
            foreach (Item i in items) {
                if (i.code.Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                    xitem = i;
                    return true;
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// Returns other from the first case-insensitive match. If none is found and the code
        /// contains spaces, it compares again with all spaces removed on both sides, so "Net Sales"
        /// finds an item coded "NetSales" or "Net  Sales". A search for "NetSales" gets no second
        /// pass and does not find "Net Sales".
        /// </summary>
        public string FindCodeAndOtherDefault(string code, string defaultValue) {
            //try first time with full code
            foreach (Item i in items) {
                if (i.code.Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                    return i.other;
                }
            }

            //try again with spaces removed
            if (code.Contains(" ")) {
                code = code.Replace(" ", "");

                foreach (Item i in items) {
                    if (i.code.Replace(" ", "").Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                        return i.other;
                    }
                }
            }

            return defaultValue;
        }
    }

	/// <summary>
	/// Tree node. CalTotals treats codes as backslash-separated paths and the JSON builders emit
	/// buf as each node's member text.
	/// </summary>
	public class HierarchyNode
	{
        public System.Guid ID = System.Guid.NewGuid();
        public string code = "";
        public string description = "";
        public string buf = "";
        public object tag;
        public int index = 0;

        /// <summary>
        /// One decimal per value column. The JSON total builders index it in step with the List
        /// passed to them, so it needs at least that many entries.
        /// </summary>
        public System.Collections.Generic.List<decimal> values = new System.Collections.Generic.List<decimal>();

		public System.Collections.Generic.List<HierarchyNode> nodes = new System.Collections.Generic.List<HierarchyNode>();

        public HierarchyNode() { }

        public HierarchyNode(string code) {
            this.code = code;
        }

        /// <summary>
        /// Pre-fills valueSize zeros so totals can be added by position; the constructors without
        /// valueSize leave values empty.
        /// </summary>
        public HierarchyNode(string code, int valueSize) {
            this.code = code;
			for (int i=0; i < valueSize; i++) {
                values.Add(0);
            }
        }

        public HierarchyNode(string code, string description) {
            this.code = code;
            this.description = description;
        }

        public HierarchyNode(string code, string description, int valueSize) {
            this.code = code;
            this.description = description;

            for (int i = 0; i < valueSize; i++) {
                values.Add(0);
            }
        }

        public HierarchyNode(string code, int index, object tag) {
            this.code = code;
            this.index = index;
            this.tag = tag;
        }

        [System.Xml.Serialization.XmlIgnore]
        public HierarchyNode this[int index] {
            get { return nodes[index]; }
            set { nodes[index] = value; }
        }

        public bool Remove(HierarchyNode xitem) {
            return nodes.Remove(xitem);
        }

        public bool Remove(System.Guid ID) {
            HierarchyNode xitem;
            if (FindID(ID, out xitem)) {
                return nodes.Remove(xitem);
            }
            return false;
        }

        public void Add(HierarchyNode xitem) {
            nodes.Add(xitem);
        }

        public bool FindID(System.Guid ID, out HierarchyNode xitem) {
            foreach (HierarchyNode i in nodes) {
                if (i.ID.Equals(ID)) {
                    xitem = i;
                    return true;
                }
            }

            xitem = null;
            return false;
        }

        #region Json Build

        /// <summary>
        /// For each child that has both buf text and children of its own, appends , "code":value
        /// for every column in mapListValue; for example, column "Qty" with value 12.5 adds ,
        /// "Qty":12.5 in invariant format. Leaves, and nodes with an empty buf, are skipped
        /// together with their subtrees. A node with fewer values than mapListValue has items
        /// throws.
        /// </summary>
        public void AddJsonTotalValuesToBuf(List mapListValue) {
			foreach (HierarchyNode n in nodes) {
                if (n.buf.Length > 0 && n.nodes != null && n.nodes.Count > 0) {
					for (int i = 0; i < mapListValue.items.Count; i++) {
                        n.buf += ", \"" + Strings.JavaScriptEncode(mapListValue.items[i].code, true) + "\":" + n.values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    AddJsonTotalValuesToBufChild(n, mapListValue);
                }
            }
        }

        /// <summary>
        /// Same step one level down, recursing only through nodes that passed the check.
        /// </summary>
        public void AddJsonTotalValuesToBufChild(HierarchyNode parent, List mapListValue) {
            foreach (HierarchyNode n in parent.nodes) {
                if (n.buf.Length > 0 && n.nodes != null && n.nodes.Count > 0) {
                    for (int i = 0; i < mapListValue.items.Count; i++) {
                        n.buf += ", \"" + Strings.JavaScriptEncode(mapListValue.items[i].code, true) + "\":" + n.values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    AddJsonTotalValuesToBufChild(n, mapListValue);
                }
            }
        }

        /// <summary>
        /// Appends one JSON object for each child that has buf text or children, using the child's
        /// buf as its member list and putting its children in an array named itemsName, or an
        /// unnamed array when itemsName is empty. The comma check looks at the whole builder, so
        /// text already in it before the call also gets a separator. No enclosing brackets are
        /// written here.
        /// </summary>
        public void BuildJsonBuf(string itemsName, ref System.Text.StringBuilder buf) {
            foreach (HierarchyNode n in nodes) {
                if (n.buf.Length > 0 || n.nodes.Count > 0) {
                    if (buf.Length > 0) {
                        buf.Append(", ");
                    }

                    buf.Append("{ " + n.buf);

                    if (n.nodes.Count > 0) {
                        if (n.buf.Length > 0) {
                            buf.Append(",");
                        }

                        if (itemsName.Length > 0) {
                            buf.Append("\r\n \"" + itemsName + "\": [");
                        }
                        else {
                            buf.Append("\r\n [");
                        }

                        BuildJsonBufChild(n, 1, itemsName, ref buf);

                        buf.Append(" ]\r\n ");  //end child
                    }

                    buf.Append(" }\r\n");  // end this node
                }
            }
        }

        /// <summary>
        /// Writes children indented three spaces per level (level 1 gives 3 spaces). Unlike the top
        /// level, a child with an empty buf is skipped together with its whole subtree, even if it
        /// has children, and every child object after the first written gets a leading comma.
        /// </summary>
        public void BuildJsonBufChild(HierarchyNode parent, int level, string itemsName, ref System.Text.StringBuilder buf) {
            string padl = "".PadLeft(level * 3);
            bool firstChild = true;

            foreach (HierarchyNode n in parent.nodes) {
                if (n.buf.Length > 0) {
                    if (firstChild) {
                        buf.Append("\r\n" + padl + " { " + n.buf);
                        firstChild = false;
                    }
                    else {
                        buf.Append(padl + ", { " + n.buf);
                    }

                    // buf is known to be non-empty here, so the comma before the child array is
                    // always needed.
                    if (n.nodes.Count > 0) {
                        if (itemsName.Length > 0) {
                            buf.Append(",\r\n" + padl + "\"" + itemsName + "\": [ ");
                        }
                        else {
                            buf.Append(",\r\n" + padl + "[ ");
                        }

                        BuildJsonBufChild(n, level + 1, itemsName, ref buf);

                        buf.Append(padl + "]\r\n ");  //end child
                    }

                    buf.Append("}\r\n");  // end this node
                }
            }
        }

        #endregion

        #region Total Build

        /// <summary>
        /// Collects every leaf of the tree into a scratch node used only as a list, then adds each
        /// leaf's values to every node with children whose code is a path prefix of the leaf's
        /// code. Leaves keep their own values. Parents get the leaf sums added on top of what they
        /// already hold, so calling CalTotals twice adds the sums twice.
        /// </summary>
        public void CalTotals() {
            /*
             *  make sure intermediate nodes are updated with any totals
             *  from deeper levels
             */

            HierarchyNode leafNodes = new HierarchyNode();

            foreach (HierarchyNode n in nodes) {
                if (n.nodes != null && n.nodes.Count > 0) {
                    CalTotalsChild(n, leafNodes);
                }
                else {
                    leafNodes.Add(n);
                }
            }

            //sanity for first level children
            foreach (HierarchyNode leaf in leafNodes.nodes) {
                foreach (HierarchyNode n in nodes) {
                    if (n.nodes != null && n.nodes.Count > 0) {
                        // Appending a backslash makes the test match whole path segments: leaf
                        // "A\B\C" counts for nodes "A" and "A\B" but not "A\BC". This match is
                        // case-sensitive, unlike FindCode.
                        if ((leaf.code + @"\").StartsWith(n.code + @"\")) {
                            // Loops over the node's value count, so a leaf with fewer values
                            // throws.
                            for (int i = 0; i < n.values.Count; i++) {
                                n.values[i] += leaf.values[i];
                            }
                        }
                    }
                }
            }

            //second-level sanity
            foreach (HierarchyNode n in nodes) {
                if (n.nodes != null && n.nodes.Count > 0) {
                    CalTotalsChild2(n, leafNodes);
                }
            }
        }

        /// <summary>
        /// Does the same prefix roll-up for the parent's child nodes and recurses into the child
        /// nodes that have children. Leaf nodes are never changed.
        /// </summary>
        public void CalTotalsChild2(HierarchyNode parent, HierarchyNode leafNodes) {
            foreach (HierarchyNode leaf in leafNodes.nodes) {
                foreach (HierarchyNode n in parent.nodes) {
                    if (n.nodes != null && n.nodes.Count > 0) {
                        if ((leaf.code + @"\").StartsWith(n.code + @"\")) {
                            for (int i = 0; i < n.values.Count; i++) {
                                n.values[i] += leaf.values[i];
                            }
                        }
                    }
                }
            }

            //second-level sanity
            foreach (HierarchyNode n in parent.nodes) {
                if (n.nodes != null && n.nodes.Count > 0) {
                    CalTotalsChild2(n, leafNodes);
                }
            }
        }

        /// <summary>
        /// Depth-first collection of the leaves below parent into leafNodes, in tree order; nodes
        /// that have children are not added themselves.
        /// </summary>
        public void CalTotalsChild(HierarchyNode parent, HierarchyNode leafNodes) {
            foreach (HierarchyNode n in parent.nodes) {
                if (n.nodes != null && n.nodes.Count > 0) {
                    CalTotalsChild(n, leafNodes);
                }
                else {
                    leafNodes.Add(n);
                }
            }
        }

        #endregion

        /// <summary>
        /// Depth-first and case-insensitive, and it never tests the node it is called on. Each
        /// child is tested before its subtree, so a match deep under an earlier child wins over a
        /// later sibling with the same code.
        /// </summary>
        public bool FindCodeRecurive(string code, out HierarchyNode xitem) {
            foreach (HierarchyNode child in nodes) {
                if (child.code.Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                    xitem = child;
                    return true;
                }
                else {
                    if (child.nodes != null && child.nodes.Count > 0) {
                        if (FindCodeRecuriveChild(child, code, out xitem)) {
                            return true;
                        }
                    }
                }
            }

            xitem = null;
            return false;
        }

        public bool FindCodeRecuriveChild(HierarchyNode parentNode, string code, out HierarchyNode xitem) {
            foreach (HierarchyNode child in parentNode.nodes) {
                if (child.code.Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                    xitem = child;
                    return true;
                }
                else {
                    if (child.nodes != null && child.nodes.Count > 0) {
                        if (FindCodeRecuriveChild(child, code, out xitem)) {
                            return true;
                        }
                    }
                }
            }

            xitem = null;
            return false;
        }

        public bool FindCode(string code) {
            HierarchyNode xitem;
            return FindCode(code, out xitem);
        }

        /// <summary>
        /// Searches direct children only; FindCodeRecurive searches the whole tree below.
        /// </summary>
        public bool FindCode(string code, out HierarchyNode xitem) {
            foreach (HierarchyNode i in nodes) {
                if (i.code.Equals(code, System.StringComparison.OrdinalIgnoreCase)) {
                    xitem = i;
                    return true;
                }
            }

            xitem = null;
            return false;
        }
    }
}
