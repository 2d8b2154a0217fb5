/*
 * Shows a floating toolbar as a resizable tool window kept off the taskbar. It holds one
 * auto-sized button per toolbar button definition, in list order, and clicking a button runs the
 * macro named in that definition through StaticCore.Excel.
 */
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// A floating toolbar over a sheet: one button per toolbar button, each running its macro.
    /// </summary>
    public class FloatingForm : Form
    {
        internal FloatingForm(Worksheet worksheet, galrarix.XLAddin.Types.FloatingToolBar toolBar)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            Controls.Add(panel);
            Name = "FloatingForm";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            foreach (galrarix.XLAddin.Types.FloatingToolBarButton b in toolBar.Buttons)
            {
                System.Windows.Forms.Button button = new System.Windows.Forms.Button { Text = b.Description, Tag = b.Macro, AutoSize = true };
                // The macro name is read back from the clicked button's Tag, so each handler runs
                // its own button's macro and needs no captured loop variable.
                button.Click += (s, e) => StaticCore.Excel.Run((string)((Control)s).Tag);
                panel.Controls.Add(button);
            }
        }
    }
}
