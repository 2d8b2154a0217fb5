using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of the application's general settings: online help and the help command line; saved when the grid is left after an edit.
    /// </summary>
    public class AppGeneral : Rows
    {
        private galrarix.Client.Settings.App.General _item;

        public AppGeneral(galrarix.Client.Settings.App.General item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Help", "HelpOnline", typeof(bool), "Help opens the online pages.", () => _item.helpOnline, v => _item.helpOnline = (bool)v);
            Row("Help", "HelpCommandLine", typeof(string), "Command that opens local help", () => _item.helpCommandLine, v => _item.helpCommandLine = v.ToString().Trim());
            _bag.SaveValues = (sender, e) => { _item.SerializeWrite(); _bag.saveRequired = false; };
        }
    }
}
