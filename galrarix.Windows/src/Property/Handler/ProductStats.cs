/*
 * Shows counts for a data model product, all without setters and recomputed on each read. Tables
 * and process modules come from collection sizes, while fields and joins come from Count, which
 * walks every table's fields and counts those of one category.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Counts of a data model product: tables, fields, joins, and processes.
    /// </summary>
    public class ProductStats : Rows
    {
        private galrarix.Schema.Product.Item _item;

        public ProductStats(galrarix.Schema.Product.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Stats", "Tables", typeof(int), "Number of tables", () => _item.table == null ? 0 : _item.table.items.Count, null);
            Row("Stats", "Fields", typeof(int), "Number of fields", () => Count(galrarix.Schema.Field.Category.Field), null);
            Row("Stats", "Joins", typeof(int), "Number of joins", () => Count(galrarix.Schema.Field.Category.Join), null);
            Row("Stats", "ProcessModulesServer", typeof(int), "Number of server-side process modules", () => _item.processServerSide.modules.Count, null);
            Row("Stats", "ProcessModulesClient", typeof(int), "Number of client-side process modules", () => _item.processClientSide.modules.Count, null);
        }

        /// <summary>
        /// Walks every table and counts the fields of the given category; for two tables holding 3
        /// fields plus 1 join and 2 fields, Fields reads 5 and Joins 1.
        /// </summary>
        private int Count(galrarix.Schema.Field.Category category)
        {
            int count = 0;
            // A product with no table collection gives 0, matching the Tables row.
            if (_item.table == null) return 0;
            foreach (galrarix.Schema.Table.Item table in _item.table.items)
            {
                // Tables with no field collection are skipped rather than counted.
                if (table.field == null) continue;
                foreach (galrarix.Schema.Field.Item field in table.field.items) if (field.category == category) count++;
            }
            return count;
        }
    }
}
