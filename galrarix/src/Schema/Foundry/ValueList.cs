/*
 * Holds named lists of code and description rows. ValueList owns ValueListItem entries, each of
 * which owns ValueListRowItem rows, and every level carries its own Guid ID. Lookups are linear
 * searches by ID that return null when nothing matches, and ValueList can move an entry one place
 * up or down to reorder it.
 */
using System;
using galrarix.Types;

namespace galrarix.Schema.Foundry
{
	/// <summary>
	/// One row of a value list. ToString shows code unless ID has been cleared to Guid.Empty.
	/// </summary>
	public class ValueListRowItem
	{
        [System.Xml.Serialization.XmlAttribute]
        public Guid ID = System.Guid.NewGuid();

        [System.Xml.Serialization.XmlAttribute]
        public string code = "";

        [System.Xml.Serialization.XmlAttribute]
        public string description = "";

        [System.Xml.Serialization.XmlAttribute]
        public string rawValue = "";

        public ValueListRowItem() { }

        public ValueListRowItem(string code, string description, string rawValue) {
            this.code = code;
            this.description = description;
            this.rawValue = rawValue;
        }

        public override string ToString() {
            if (!this.ID.Equals(Guid.Empty)) {
                return this.code;
            }
            else {
                return this.description;
            }
        }
    }

    public class ValueListItem
    {
        [System.Xml.Serialization.XmlAttribute]
        public Guid ID = System.Guid.NewGuid();

        [System.Xml.Serialization.XmlAttribute]
        public string code = "";

        [System.Xml.Serialization.XmlAttribute]
        public string description = "";

        [System.Xml.Serialization.XmlAttribute]
        public string type = "";

        public System.Collections.Generic.List<Foundry.ValueListRowItem> items = new System.Collections.Generic.List<ValueListRowItem>();

        public string buf = "";

        /// <summary>
        /// Unlike ValueList.FindId, this does not return early for Guid.Empty; it returns null only
        /// when no row has that ID.
        /// </summary>
        public ValueListRowItem FindId(System.Guid Id) {
            foreach (ValueListRowItem i in items) {
                if (i.ID.Equals(Id)) {
                    return i;
                }
            }

            return null;
        }

        public override string ToString() {
            if (!this.ID.Equals(Guid.Empty)) {
                return this.code;
            }
            else {
                return this.description;
            }
        }
    }

    public class ValueList
    {
        public System.Collections.Generic.List<ValueListItem> items = new System.Collections.Generic.List<ValueListItem>();

        public ValueListItem FindId(System.Guid Id) {
            if (Id.Equals(System.Guid.Empty)) {
                return null;
            }

            foreach (ValueListItem i in items) {
                if (i.ID.Equals(Id)) {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts a second reference to the item one slot higher, then removes the old one, which
        /// has shifted to cnt + 1. For example, moving index 2 in [A,B,C] gives [A,C,B,C] and then
        /// [A,C,B]. An item already at the top, or one not in the list (IndexOf gives -1), is left
        /// alone.
        /// </summary>
        public void FieldMoveUp(ValueListItem fi) {
            if (items.Count == 0) {
                return;
            }

            int cnt = items.IndexOf(fi);

            if (cnt <= 0) {
                return;
            }

            items.Insert(cnt - 1, fi);
            items.RemoveAt(cnt + 1);
        }

        public void FieldMoveDown(ValueListItem fi) {
            if (items.Count == 0) {
                return;
            }

            int cnt = items.IndexOf(fi);

            // An item not in the list gives -1 and is ignored.
            if (cnt < 0 || cnt >= items.Count - 1) {
                return;
            }

            // Remove before insert, so cnt + 1 already counts the removal: moving index 0 in
            // [A,B,C] gives [B,C] and then [B,A,C].
            items.RemoveAt(cnt);
            items.Insert(cnt + 1, fi);
        }
    }
}
