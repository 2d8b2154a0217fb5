/*
 * Scales WinForms controls for screens above 96 DPI. GetDPI reads the horizontal DPI from a
 * control once and caches a scale factor (dpi / 96) and a small icon size in static fields. Each
 * Resize method calls GetDPI first and returns without changes when the factor is 1 or less.
 * Errors inside the resize steps are swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace galrarix.Windows.Library {
  public static class DpiScaling {
#region public fields

    /// <summary>
    /// -1 means not yet measured; after GetDPI sets it, later calls return at once.
    /// </summary>
    public static float factor = -1f;

    public static float dpi = 96f;

    public static int iconSmallSize = 16;
    public static int iconLargeSize = 32;
#endregion public fields

#region private api

    [DllImport("user32.dll")]
    static extern bool SetProcessDPIAware();
#endregion private api

#region public rutines
    public static void SetDPIMode() {
        try {
            if (Environment.OSVersion.Version.Major >= 6) {
                SetProcessDPIAware();
            }
        } catch { }
    }

    public static void GetDPI(Control frm) {
      if (factor > 0) return;
      if (frm == null)return;
      // Set before measuring, so if CreateGraphics throws, the factor stays 1 and is never
      // measured again.
      factor = 1;
      Graphics g = frm.CreateGraphics();
      try {
        dpi = g.DpiX;
        if (g.DpiX > 96) {
          // Example: 144 DPI gives factor 1.5 and 24-pixel small icons; 110 DPI scales by about
          // 1.15 but keeps 16-pixel icons.
          factor = dpi / 96f;
          if (dpi >= 120 && dpi < 144) {
            iconSmallSize = 20;
          } else if (dpi >= 144 && dpi < 192) {
            iconSmallSize = 24;
          } else if (dpi >= 192) {
            iconSmallSize = 32;
          }
        }
      } finally {
        g.Dispose();
      }
    }

    public static void ResizeToolStrip(Control frm, ToolStrip ts) {
      DpiScaling.GetDPI(frm);
      // A null control leaves factor at -1, which this check also skips.
      if (factor <= 1) return;
      if (ts == null) return;
      try {
        ts.ImageScalingSize = new Size(iconSmallSize, iconSmallSize);
        ts.Scale(new SizeF(factor, factor));//also scales the height
        // Turning AutoSize off keeps the height that Scale just set.
        ts.AutoSize = false;
      } catch {}
    }

    public static void ResizeToolStripMenuItem(Control frm, ToolStripMenuItem ts) {
        DpiScaling.GetDPI(frm);
        if (factor <= 1) return;
      if (ts == null) return;
      try {
        ts.ImageScaling = ToolStripItemImageScaling.None;
        ts.AutoSize = false;
        } catch { }
    }

    public static void ResizeMenu(Control frm, ContextMenuStrip mn) {
      DpiScaling.GetDPI(frm);
      if (factor <= 1) return;
      if (mn == null) return;
      try {
        mn.ImageScalingSize = new Size(iconSmallSize, iconSmallSize);
      } catch {}
    }
    public static void ResizeGridColumns(Control frm, DataGridView gd) {
        DpiScaling.GetDPI(frm);
        if (factor <= 1) return;
      try {
        for (int i = 0; i < gd.Columns.Count; i++) {
          // Zero-width columns are left as they are; a 100-pixel column at factor 1.25 becomes
          // 125.
          if (gd.Columns[i].Width > 0)
            gd.Columns[i].Width = galrarix.Library.Data.ValInt(gd.Columns[i].Width * factor);
          }
      } catch { }
    }
    public static void ResizeListViewColumns(Control frm, ListView lv) {
        DpiScaling.GetDPI(frm);
        if (factor <= 1) return;
      try {
        for (int i = 0; i < lv.Columns.Count; i++) {
          if (lv.Columns[i].Width > 0)
            lv.Columns[i].Width = galrarix.Library.Data.ValInt(lv.Columns[i].Width * factor);
        }
      } catch { }
    }
#endregion public rutines
  }
}
