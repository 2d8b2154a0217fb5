using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Counts of a data model product, as its GetStats gives them: tables, fields, and joins.
    /// </summary>
    public class ProductStats : Rows
    {
        private galrarix.Types.Product.Stats _item;

        public ProductStats(galrarix.Types.Product.Stats item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Stats", "Tables", typeof(int), "Number of tables", () => _item.TableCount, null);
            Row("Stats", "Fields", typeof(int), "Number of fields", () => _item.FieldCount, null);
            Row("Stats", "Joins", typeof(int), "Number of joins", () => _item.JoinsCount, null);
        }
    }
}
