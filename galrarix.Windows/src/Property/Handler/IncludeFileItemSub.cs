using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a file inside an include file (for example one file of an archive): the include file's code and the file's name.
    /// </summary>
    public class IncludeFileItemSub : Rows
    {
        private galrarix.Schema.IncludeFile.ItemSub _item;

        public IncludeFileItemSub(galrarix.Schema.IncludeFile.ItemSub item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "IncludeFile", typeof(string), "Include file the file belongs to", () => _item.item != null ? _item.item.code : "", null);
            Row("Attributes", "FileName", typeof(string), "File name", () => _item.subFileName, null);
        }
    }
}
