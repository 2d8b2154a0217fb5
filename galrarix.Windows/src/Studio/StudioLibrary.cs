using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// The content tabs of the Studio window: one tab per opened item (table, process module,
    /// solution ...), holding a property grid on it. Opening an item that already has a tab selects
    /// that tab.
    /// </summary>
    public class StudioLibrary
    {
        private readonly StudioMain _mainWin;

        public StudioLibrary(StudioMain mainWin)
        {
            _mainWin = mainWin;
        }

        public void ContentTabCreate(object item)
        {
            ContentTabCreate(item, Guid.Empty);
        }

        /// <summary>Opens (or selects) the tab of item; selectID names the child (field, folder, process) the tab was opened for.</summary>
        public void ContentTabCreate(object item, Guid selectID)
        {
            if (item == null) return;
            TabControl tabs = _mainWin.tbContentList;
            TabPage page = null;
            foreach (TabPage p in tabs.TabPages)
            {
                if (ReferenceEquals(p.Tag, item)) { page = p; break; }
            }
            if (page == null)
            {
                var codeField = item.GetType().GetField("code");
                string text = codeField == null ? item.ToString() : Convert.ToString(codeField.GetValue(item));
                page = new TabPage(text);
                page.Tag = item;
                var grid = new UserControls.PropertyGrid();
                grid.Dock = DockStyle.Fill;
                page.Controls.Add(grid);
                tabs.TabPages.Add(page);
                object shown = item;
                grid.Show(UserControls.PropertyGrid.Category.Auto, ref shown, (TreeNode)null);
            }
            page.ToolTipText = selectID == Guid.Empty ? "" : selectID.ToString();
            tabs.SelectedTab = page;
        }

        /// <summary>Closes every content tab (the product is closed or another is opened).</summary>
        public void ContentTabCloseAll()
        {
            TabControl tabs = _mainWin.tbContentList;
            while (tabs.TabPages.Count > 0)
            {
                TabPage page = tabs.TabPages[0];
                tabs.TabPages.RemoveAt(0);
                page.Dispose();
            }
        }
    }
}
