/*
 * Lists facts about a data model product: every row has a null setter, and the counts are read
 * from the product's collections on each read. Apart from the ID, the rows sit under a group
 * heading that is localized when a Localization is supplied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Read-only facts of a data model product: codes, version, file and the number of tables, connections, dictionary entries and solutions.
    /// </summary>
    public class ProductInfo : Rows
    {
        private galrarix.Schema.Product.Item _item;

        public ProductInfo(galrarix.Schema.Product.Item item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Looks up the heading text under "DataModelProductInfo"; with no localization the
            // English heading is used.
            string group = localization != null ? localization.GetText("DataModelProductInfo") : "Product Information";
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row(group, "CodeUnique", typeof(string), "Unique code", () => _item.descriptionUnique, null);
            Row(group, "Version", typeof(string), "Version", () => _item.version.ToString(), null);
            Row(group, "FileName", typeof(string), "File of the data model", () => _item.fileName, null);
            // A product with no table collection counts as zero tables.
            Row(group, "Tables", typeof(int), "Number of tables", () => _item.table == null ? 0 : _item.table.items.Count, null);
            // Counts come straight from items.Count, so they follow additions and removals.
            Row(group, "ConnectionTemplates", typeof(int), "Number of connection templates", () => _item.connectionTemplate.items.Count, null);
            Row(group, "DictionaryEntries", typeof(int), "Number of dictionary entries", () => _item.dictionary.items.Count, null);
            Row(group, "SolutionModules", typeof(int), "Number of solution modules", () => _item.solution.modules.Count, null);
        }
    }
}
