/*
 * Wraps schema links so that calling ToString gives readable text. Each class holds a product item
 * plus one or more Guids. When converted to text, it looks those Guids up in the product's table
 * list or in a table's field list. The inherit-join and join-table classes turn a link into a
 * table code and description. The join class echoes its stored join text, and the lookup class
 * sums up a field's lookup settings by category and mode. A Guid that finds no target becomes a
 * "<Broken>" marker in the text, so it doesn't raise an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using galrarix.Types;

namespace galrarix.Schema.Field
{
    /// <summary>
    /// Refers to a field of tableItem by linkID, and that field's own linkID in turn names the
    /// joined table within productItem.
    /// </summary>
    public class DetailsEditSqlInheritTableJoin
    {
        public Product.Item productItem;
        public Table.Item tableItem;
        public Guid linkID;

        public DetailsEditSqlInheritTableJoin(Schema.Product.Item productItem, Table.Item tableItem, Guid linkID)
        {
            this.productItem = productItem;
            this.tableItem = tableItem;
            this.linkID = linkID;
        }

        public override string ToString()
        {
            // An empty link means nothing has been chosen yet, so the text is empty instead of a
            // broken marker.
            if (this.linkID.Equals(Guid.Empty)) { return ""; };
            try
            {
                galrarix.Schema.Field.Item fieldItem;
                galrarix.Schema.Table.Item xtableItem;
                // This is a two-hop lookup: linkID finds a field in tableItem, then that field's
                // linkID finds the target table in the product's table list.
                if (this.tableItem.field.FindID(this.linkID, out fieldItem))
                {
                    if (this.productItem.table.FindID(fieldItem.linkID, out xtableItem))
                    {
                        var xdesc = xtableItem.description.getText();
                        // Take field code "CUST" on table "ORD" described as "Orders": the text is
                        // "ORD*CUST \ Orders", and an empty field code drops the "*CUST" part.
                        if (fieldItem.code.Length > 0)
                        {
                            return xtableItem.code + "*" + fieldItem.code + " \\ " + xdesc;
                        }
                        else
                        {
                            return xtableItem.code + " \\ " + xdesc;
                        }
                    }
                    else
                    {
                        return "<Broken> " + this.linkID.ToString();
                    }
                }
                else
                {
                    return "<Broken> " + this.linkID.ToString();
                }
            }
            catch (Exception ex)
            {
                // An exception during lookup or text building is returned as text with its message
                // and is not propagated.
                return "<Error> " + this.linkID.ToString() + " " + ex.Message;
            }
        }
    }

    /// <summary>
    /// Holds a join expression as text together with the root table and link Guids. Nothing here
    /// checks that the text agrees with those Guids.
    /// </summary>
    public class DetailsEditSqlJoin
    {
        public Schema.Product.Item productItem;
        public Guid rootTableID;
        public Guid linkID;
        public String sqlJoin = "";

        /// <summary>
        /// Stays false unless the five-argument constructor sets it.
        /// </summary>
        public Boolean fieldJoinMode = false;

        public DetailsEditSqlJoin(Schema.Product.Item productItem, Guid rootTableID, Guid linkID, String sqlJoin)
        {
            this.productItem = productItem;
            this.rootTableID = rootTableID;
            this.linkID = linkID;
            this.sqlJoin = sqlJoin;
        }

        public DetailsEditSqlJoin(Schema.Product.Item productItem, Guid rootTableID, Guid linkID, String sqlJoin, Boolean fieldJoinMode)
        {
            this.productItem = productItem;
            this.rootTableID = rootTableID;
            this.linkID = linkID;
            this.sqlJoin = sqlJoin;
            this.fieldJoinMode = fieldJoinMode;
        }

        public override string ToString()
        {
            // Only surrounding whitespace is removed, and the join text is otherwise shown as
            // stored.
            return this.sqlJoin.Trim();
        }
    }

    /// <summary>
    /// Resolves one table Guid directly against the product's table list, with no field step in
    /// between.
    /// </summary>
    public class DetailsEditJoinTableID
    {
        public galrarix.Schema.Product.Item productItem;
        public Guid linkID;

        public DetailsEditJoinTableID(galrarix.Schema.Product.Item productItem, Guid linkID)
        {
            this.productItem = productItem;
            this.linkID = linkID;
        }

        public override string ToString()
        {
            galrarix.Schema.Table.Item xtableItem;
            if (this.productItem.table.FindID(this.linkID, out xtableItem))
            {
                return xtableItem.code + " \\ " + xtableItem.description.getText();
            }
            else
            {
                return "(Broken Link:" + this.linkID.ToString() + ")";
            }
        }
    }

    /// <summary>
    /// fieldItem supplies the parent table for field-list entries, and productItem supplies the
    /// table list for inheritance and hierarchy targets.
    /// </summary>
    public class DetailsEditFieldLookup
    {
        public galrarix.Schema.Product.Item productItem;
        public Item fieldItem;
        public ItemLookup lookupDetails;

        public DetailsEditFieldLookup(galrarix.Schema.Product.Item productItem, Item fieldItem, ItemLookup lookupDetails)
        {
            this.productItem = productItem;
            this.fieldItem = fieldItem;
            this.lookupDetails = lookupDetails;
        }

        public override string ToString()
        {
            String category = "";
            String item = "";

            galrarix.Schema.Table.Item xtableItem;
            Item linkItem;
            Item aggItem;

            // Only the Auto and FieldList categories break out of this switch and get a mode
            // prefix below. The other categories return their text directly, so their mode is not
            // shown.
            switch (lookupDetails.category)
            {
                case ItemLookupCategory.Auto: category = "Auto"; break;
                case ItemLookupCategory.FieldList:
                    {
                        // Each linked ID is looked up among the fields of this field's parent
                        // table. Codes are joined with commas, and unmatched IDs appear as
                        // "<Broken>".
                        for (int i = 0; i < lookupDetails.linkList.items.Count; i++)
                        {
                            if (item.Length > 0) { item += ","; };
                            if (!fieldItem.parent.field.FindID(lookupDetails.linkList.items[i].ID, out aggItem))
                            {
                                item += "<Broken>";
                            }
                            else
                            {
                                item += aggItem.code;
                            }
                        }
                        category = "Field List";
                        item = "[" + item + "]";
                        break;
                    };
                case ItemLookupCategory.Inheritance:
                    {
                        if (!this.productItem.table.FindID(lookupDetails.linkID, out xtableItem))
                        {
                            item = "<Broken>" + lookupDetails.linkID.ToString();
                        }
                        else
                        {
                            // linkID picks the inherited table and link2ID picks a field in it. An
                            // empty link2ID shows as "<Undefined>".
                            if (lookupDetails.link2ID.Equals(Guid.Empty))
                            {
                                item = "[" + xtableItem.code + " \\ <Undefined>]";
                            }
                            else
                            {
                                if (!xtableItem.field.FindID(lookupDetails.link2ID, out linkItem))
                                {
                                    item = "[" + xtableItem.code + " \\ <Broken>" + lookupDetails.link2ID.ToString() + "]";
                                }
                                else
                                {
                                    item = "[" + xtableItem.code + " \\ " + linkItem.code + " " + linkItem.description.getText() + "]";
                                    // A non-empty link list only adds a "Pass Filters" note, and
                                    // its entries are not listed.
                                    if (lookupDetails.linkList != null && lookupDetails.linkList.items != null && lookupDetails.linkList.items.Count > 0)
                                    {
                                        item += " Pass Filters";
                                    }
                                }
                            }
                        }
                        if (lookupDetails.parmList.Length > 0)
                        {
                            item += " Params [" + lookupDetails.parmList + "]";
                        }
                        return "Inherit " + item;
                    };
                case ItemLookupCategory.Lookup: return "Lookup";
                case ItemLookupCategory.Hierarchy:
                    {
                        if (!this.productItem.table.FindID(lookupDetails.linkID, out xtableItem))
                        {
                            return "Hierarchy <Broken>" + lookupDetails.linkID.ToString();
                        }
                        else
                        {
                            if (lookupDetails != null && lookupDetails.parmList != null && lookupDetails.parmList.Length > 0)
                            {
                                return "Hierarchy [" + xtableItem.code + "] Params [" + lookupDetails.parmList + "]";
                            }
                            else
                            {
                                return "Hierarchy [" + xtableItem.code + "]";
                            }
                        }
                    };
                case ItemLookupCategory.None: return "None";
                default: return "??";
            }
            // FieldList with fields A and B and mode BasedOnQuery gives "Field List <Q>[A,B]",
            // while Auto with mode None gives "Auto <M>". A mode not named here leaves item
            // without a prefix.
            switch (lookupDetails.mode)
            {
                case ItemLookupMode.BasedOnQuery: { item = "<Q>" + item; break; };
                case ItemLookupMode.None: { item = "<M>" + item; break; };
                case ItemLookupMode.RestrictByAllFilters: { item = "<F>" + item; break; };
            }
            return category + " " + item;
        }
    }
}
