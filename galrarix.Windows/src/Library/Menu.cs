using System;
using System.Windows.Forms;

namespace galrarix.Windows.Library {
  /// <summary>
  /// Context-menu entries for the windows: the item's Name is what the ItemClicked handlers switch on,
  /// its ImageKey picks the icon from the menu's ImageList, and a text of "--" is a separator.
  /// </summary>
  public static class Menu {
#region public rutines
    public static ToolStripItem ItemAdd(ContextMenuStrip menu, string name, string text) {
      return ItemAdd(menu, name, text, "", null);
    }

    public static ToolStripItem ItemAdd(ContextMenuStrip menu, string name, string text, string iconKey) {
      return ItemAdd(menu, name, text, iconKey, null);
    }

    public static ToolStripItem ItemAdd(ContextMenuStrip menu, string name, string text, string iconKey, object tag) {
      ToolStripItem item;
      if (text == "--") {
        item = new ToolStripSeparator();
      } else {
        item = new ToolStripMenuItem(text);
        if (!string.IsNullOrEmpty(iconKey)) {
          item.ImageKey = iconKey;
        }
      }
      item.Name = name;
      item.Tag = tag;
      menu.Items.Add(item);
      return item;
    }

    /// <summary>
    /// Puts a shortcut to the applications on the desktop.
    /// </summary>
    public static void DesktopShortCuts(galrarix.Windows.Localization localization) {
      string app = galrarix.Library.Misc.ApplicationsGetLocation();
      galrarix.Library.Misc.CreateDesktopShortCut(localization.GetText("QueryBuilder"), "", app, "/query", app);
    }
#endregion public rutines
  }
}
