using System.Windows.Forms;
using System.Runtime.InteropServices;
using System;
using System.Drawing;

namespace galrarix.Library
{
	public static class DpiScaling {

		//Windows dpi scale correction for form in polished and enterprise applications

		public static float factor = -1;
		public static float dpi = 96;
		public static int iconSmallSize = 16;
		public static int iconLargeSize = 32;

		[DllImport("user32.dll")]
		private static extern bool SetProcessDPIAware ();

		public static void SetDPIMode ()
		{
			//Windows Vista and higher
			try { if (Environment.OSVersion.Version.Major >= 6) {SetProcessDPIAware ();}} catch {}
		}

		public static void GetDPI (Control frm)
		{
			// The factor is measured once per process. -1 means not measured yet. It is set to 1
			// before measuring, so if CreateGraphics throws, later calls still return early and
			// treat the screen as unscaled.
			if (DpiScaling.factor > 0) return;
			if (frm == null) return;
			DpiScaling.factor = 1;

			var g = frm.CreateGraphics ();

			try {
				//DPI settings in windows
				dpi = g.DpiX;
				if (g.DpiX > 96) {
					//higher DPI factor
					factor = dpi / 96f;

					if (dpi >= 120 && dpi < 144) {
						//normal 120% DPI icon size 20px
						iconSmallSize = 20;
					} else if (dpi >= 144 && dpi < 192) {
						//normal 150% DPI icon size 24px
						iconSmallSize = 24;
					} else if (dpi >= 144 && dpi < 192) {
						//normal 175% DPI icon size 32px
						iconSmallSize = 32;
					} else if (dpi >= 192) {
						//bigger 200% DPI icon size 32px on min
						iconSmallSize = 32;
					}
				}
			} finally {
				g.Dispose ();
			}
		}

		#region resize toolstrip

		public static void ResizeToolStrip (Control frm, ToolStrip ts)
		{
			GetDPI (frm);
			// A factor of 1 or less means 96 dpi or lower, where no adjustment is made.
			if (factor <= 1) return;
			if (ts == null) return;

			try {
				// The icon size is set before scaling so that Scale enlarges the strip around the
				// larger icons. Turning AutoSize off afterwards keeps the scaled size from being
				// recomputed.
				ts.ImageScalingSize = new System.Drawing.Size (iconSmallSize, iconSmallSize);
				ts.Scale (new SizeF (factor, factor));
				ts.AutoSize = false;
			} catch {}
		}

		public static void ResizeToolStripMenuItem (Control frm, ToolStripMenuItem ts)
		{
			GetDPI (frm);
			if (factor <= 1) return;
			if (ts == null) return;

			try {
				// With None, the item image is drawn at its own pixel size instead of being
				// stretched to the strip setting.
				ts.ImageScaling = ToolStripItemImageScaling.None;
				ts.AutoSize = false;
			} catch {}
		}

		public static void ResizeMenu (Control frm, ContextMenuStrip mn)
		{
			GetDPI (frm);
			if (factor <= 1) return;
			if (mn == null) return;

			try {
				mn.ImageScalingSize = new System.Drawing.Size (iconSmallSize, iconSmallSize);
			} catch {}
		}
		#endregion

		#region resize datagridview and listview
		public static void ResizeGridColumns (Control frm, DataGridView gd)
		{
			GetDPI (frm);
			if (factor <= 1) return;

			try {
				for (int i = 0; i <= gd.Columns.Count - 1; i++) {
					// Zero-width columns are left alone. For example, 100 px at factor 1.25
					// becomes 125 px.
					if (gd.Columns [i].Width > 0) gd.Columns [i].Width = Data.ValInt (gd.Columns [i].Width * factor);
				}
			} catch {}
		}

		public static void ResizeListViewColumns (Control frm, ListView lv)
		{
			GetDPI (frm);
			if (factor <= 1) return;

			try {
				for (int i = 0; i <= lv.Columns.Count - 1; i++) {
					if (lv.Columns [i].Width > 0) lv.Columns [i].Width = Data.ValInt (lv.Columns [i].Width * factor);
				}
			} catch {}
		}
		#endregion

		#region windows dpi scale fix

		/*
		DPI, short for dots per inch, is a confusingly overloaded term. In Windows, the default USER_DEFAULT_SCREEN_DPI value is 96, which means that at 100% zoom, a 96-pixel high icon should be drawn 1-inch high on your screen. Here are the DPI settings in Windows:
		96 DPI – 100%: Small (default Windows setting)
		120 DPI – 125%: Medium
		144 DPI – 150%
		192 DPI – 200%

		https://social.msdn.microsoft.com/Forums/vstudio/en-US/35f29664-9568-43fe-a6a6-48bd21308c9d/windows-7-10-message-box-auto-size-not-scaling-issue?forum=csharpgeneral
		*/

		//https://social.msdn.microsoft.com/Forums/vstudio/en-US/35f29664-9568-43fe-a6a6-48bd21308c9d/windows-7-10-message-box-auto-size-not-scaling-issue?forum=csharpgeneral
		public static void WindowsDPIScaleFix (Control frm, Button bottomRightButton, object container)
		{
			// Any exception here is swallowed, so a partly adjusted layout may remain.
			try {
				if (bottomRightButton != null) {
					// This only acts when the bottom-right button reaches below the client area,
					// meaning it is cut off.
					if (frm.ClientSize.Height < bottomRightButton.Top + bottomRightButton.Height) {
						//hide bottom control
						int BottomTop = bottomRightButton.Top;
						foreach (Control c in frm.Controls) {
							if (c is TextBox) { //adjust form pannel
								TextBox txt = c as TextBox;
								// The 2 px tolerance catches controls sitting on the button's row.
								// They are pinned to the bottom edge with a 7 px margin, or 9 px
								// for labels.
								if (txt.Top >= BottomTop - 2) { txt.Top = frm.ClientSize.Height - (txt.Height + 7);}
							} else if (c is Label) {
								Label txt = c as Label;
								if (txt.Top >= BottomTop - 2) { txt.Top = frm.ClientSize.Height - (txt.Height + 9);}
							} else if (c is Button) {
								Button ctr = c as Button;
								// Buttons and combo boxes are moved only if they themselves
								// overflow. BringToFront keeps them above overlapping controls.
								if (frm.ClientSize.Height < ctr.Top + ctr.Height) {
									ctr.Top = frm.ClientSize.Height - (ctr.Height + 2);
									ctr.BringToFront ();
								}
							} else if (c is ComboBox) {
								ComboBox cmb = c as ComboBox;
								if (frm.ClientSize.Height < cmb.Top + cmb.Height) {
									cmb.Top = frm.ClientSize.Height - (cmb.Height + 2);
									cmb.BringToFront ();
								}
							}
						}

						//container controls
						if (container != null) {
							if (container is TabControl) {
								TabControl tb = container as TabControl;
								// The container is shrunk so it ends 2 px above the button's
								// current top.
								tb.Height = bottomRightButton.Top - tb.Top - 2;
							} else if (container is ListView) { //list
								ListView lc = container as ListView;
								lc.Height = bottomRightButton.Top - lc.Top - 2;
							} else if (container is GroupBox) { //group
								GroupBox lc = container as GroupBox;
								lc.Height = bottomRightButton.Top - lc.Top - 2;
							} else if (container is TreeView) { //tree
								TreeView tree = container as TreeView;
								tree.Height = bottomRightButton.Top - tree.Top - 2;
							} else if (container is DataGridView) { //datagridview
								DataGridView dv = container as DataGridView;
								dv.Height = bottomRightButton.Top - dv.Top - 2;
							}
						}

						//form height adjustment
						if (frm.Height < SystemInformation.VirtualScreen.Height - 30 && frm.Height < 778) {
							frm.Top = 0;
							frm.Height = 778;
						}
					}
				}

				// This applies regardless of the button. On screens under 800 px tall, the form is
				// capped at the screen height minus 30.
				if (SystemInformation.VirtualScreen.Height < 800) { //VirtualScreen >> Height / Width
					//setup by available screen
					if (frm.Height > SystemInformation.VirtualScreen.Height - 30) {
						frm.Height = SystemInformation.VirtualScreen.Height - 30;
					}
				}
			} catch {}
		}
		#endregion
	}
}
