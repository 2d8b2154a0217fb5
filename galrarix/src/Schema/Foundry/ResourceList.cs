/*
 * Keeps project resources in list order and supports lookup by ID, switching every item's sort
 * mode at once, and moving one item a place up or down by re-inserting it.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace galrarix.Schema.Foundry
{
    public class ResourceList
    {
        public List<ResourceItem> items = new List<ResourceItem>();

        // Find Id
        public ResourceItem FindId(Guid Id)
        {
            // An empty ID returns null without scanning, so an item whose ID is Guid.Empty cannot
            // be found here.
            if (Id.Equals(Guid.Empty))
                return null;
            foreach (ResourceItem ti in items)
            {
                if (ti.ID.Equals(Id))
                    return ti;
            }
            return null;
        }

        // sort override
        public void SortOverride(bool state)
        { 
            foreach (ResourceItem ti in items)
                ti.SortOverride(state);
        }

        // move up
        public void FieldMoveUp(ResourceItem fi)
        {
            if (items.Count == 0) return;

            // locate field
            int current = items.IndexOf(fi);
            // Example: an item at index 2 is inserted at 1, which shifts its old copy to 3, and
            // RemoveAt(current + 1) deletes that copy, leaving the item at 1.
            if (current <= 0) return;

            // insert into list
            items.Insert(current - 1, fi);

            // remove from list             
            items.RemoveAt(current + 1);
        }

        // Move Down
        public void FieldMoveDown(ResourceItem fi)
        {
            if (items.Count == 0) return;

            // locate field
            int current = items.IndexOf(fi);
            // Removal comes before insertion: in [A, B, C] moving B removes it to give [A, C],
            // then inserts at 2 to give [A, C, B]. The last item and absent items are left alone.
            if (current < 0 || current >= items.Count - 1) return;

            // remove from list             
            items.RemoveAt(current);

            // insert into list             
            items.Insert(current + 1, fi);
        }
    }

}
