/*
 * Recolors a Windows Forms control tree into a dark palette. ApplyDarkMode paints the root control
 * and passes its Controls collection to ApplyDarkModeToControls. That method walks each child,
 * applies the branch of the first type test that matches, and recurses into container children. A
 * few existing colors are mapped to dark counterparts instead of plain white: a light pink button,
 * and red, navy or blue labels. Nothing is stored, so controls added after a call keep their own
 * colors until it is called again.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Library
{

    public static class DarkMode
    {

        /// <summary>
        /// Accepts any Control, not only a Form; the root gets the darkest shade with white text,
        /// then its direct children are restyled. A null argument throws at the first property set,
        /// since only the child walk checks for null.
        /// </summary>
        public static void ApplyDarkMode(Control form)
        {
            // This root shade is the darkest one used; panels and strips step up to 35, inputs to
            // 45 and buttons to 60, so nested layers read lighter.
            form.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            form.ForeColor = System.Drawing.Color.White;
            ApplyDarkModeToControls(form.Controls);
        }

        /// <summary>
        /// Type tests run top to bottom and only the first match applies, so a derived type has to
        /// be tested before its base class. Controls matching no test fall through to the last
        /// branch.
        /// </summary>
        static void ApplyDarkModeToControls(Control.ControlCollection controls)
        {
            // A null collection is treated as nothing to recolor.
            if (controls == null) return;
            foreach (Control control in controls)
            {
                // An exception from any property set on one control is swallowed. The rest of that
                // branch is then left unapplied, but the loop moves on to the siblings and still
                // descends through HasChildren below.
                try
                {

                    if (control is GroupBox)
                    {
                        (control as GroupBox).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as GroupBox).ForeColor = System.Drawing.Color.White;
                        (control as GroupBox).FlatStyle = FlatStyle.Flat;
                        // Group boxes take the input shade and recurse themselves, so the controls
                        // inside are recolored against that background.
                        ApplyDarkModeToControls((control as GroupBox).Controls);
                    }

                    else if (control is Button)
                    {
                        Button button = (control as Button);
                        // Only a button whose BackColor equals (255,192,192) exactly gets the
                        // muted red. Color equality also compares whether a color is named, so a
                        // named color with the same RGB values falls to the gray branch.
                        if (button.BackColor == System.Drawing.Color.FromArgb(255, 192, 192))
                        {
                            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button.BackColor = System.Drawing.Color.FromArgb(155, 92, 92);
                            button.ForeColor = System.Drawing.Color.White;
                        }
                        else
                        {
                            // FlatStyle.Flat is required for FlatAppearance.BorderColor to be
                            // drawn at all.
                            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button.BackColor = System.Drawing.Color.FromArgb(60, 60, 60);
                            button.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(90, 90, 90);
                            button.ForeColor = System.Drawing.Color.White;
                        }
                    }
                    else if (control is PictureBox)
                    {
                        (control as PictureBox).BackColor = System.Drawing.Color.FromArgb(60, 60, 60);
                        (control as PictureBox).ForeColor = System.Drawing.Color.White;
                    }

                    else if (control is Label)
                    {
                        Label label = (control as Label);
                        // Labels map by their current ForeColor: exactly Red becomes LightCoral,
                        // Navy or Blue become Cyan, and every other color becomes White. The tests
                        // compare against those named colors, so an unnamed color with the same
                        // RGB values does not match.
                        if (label.ForeColor == System.Drawing.Color.Red)
                        {
                            label.ForeColor = System.Drawing.Color.LightCoral;
                        }
                        else
                        if ((label.ForeColor == System.Drawing.Color.Navy) || (label.ForeColor == System.Drawing.Color.Blue))
                        {
                            label.ForeColor = System.Drawing.Color.Cyan;
                        }
                        else
                        {
                            label.ForeColor = System.Drawing.Color.White;
                        }
                        // The label background is 45 regardless of its parent, so a label on the
                        // root (30) or on a panel (35) shows a lighter box behind its text.
                        label.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                    }
                    else if (control is TextBox)
                    {
                        (control as TextBox).BorderStyle = BorderStyle.FixedSingle;
                        (control as TextBox).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as TextBox).ForeColor = System.Drawing.Color.White;
                    }
                    else if (control is DateTimePicker)
                    {
                        (control as DateTimePicker).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as DateTimePicker).ForeColor = System.Drawing.Color.White;
                        (control as DateTimePicker).CalendarForeColor = System.Drawing.Color.White; ;        // Dates
                        (control as DateTimePicker).CalendarTitleForeColor = System.Drawing.Color.WhiteSmoke; ;        // Month and Year
                        (control as DateTimePicker).CalendarTrailingForeColor = System.Drawing.Color.Green; ;        // Days from other months
                        (control as DateTimePicker).CalendarTitleBackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as DateTimePicker).CalendarMonthBackground = System.Drawing.Color.FromArgb(45, 45, 45);
                    }
                    else if (control is NumericUpDown)
                    {
                        (control as NumericUpDown).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as NumericUpDown).ForeColor = System.Drawing.Color.White;
                    }

                    else if (control is RadioButton)
                    {
                        (control as RadioButton).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as RadioButton).ForeColor = System.Drawing.Color.White;
                    }
                    else if (control is CheckBox)
                    {
                        (control as CheckBox).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as CheckBox).ForeColor = System.Drawing.Color.White;
                    }
                    else if (control is ListBox)
                    {
                        (control as ListBox).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as ListBox).ForeColor = System.Drawing.Color.White;
                    }
                    else if (control is TreeView)
                    {
                        (control as TreeView).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as TreeView).ForeColor = System.Drawing.Color.White;
                    }

                    else if (control is ListView)
                    {
                        (control as ListView).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as ListView).ForeColor = System.Drawing.Color.White;
                        (control as ListView).BorderStyle = BorderStyle.FixedSingle;
                        (control as ListView).GridLines = false;
                    }
                    else if (control is ComboBox)
                    {
                        (control as ComboBox).FlatStyle = FlatStyle.Flat;
                        (control as ComboBox).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as ComboBox).ForeColor = System.Drawing.Color.White;
                        // Any child controls the combo box hosts are styled by the same rules.
                        ApplyDarkModeToControls((control as ComboBox).Controls);
                    }

                    else if (control is TabControl)
                    {
                        (control as TabControl).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as TabControl).ForeColor = System.Drawing.Color.White;
                        ApplyDarkModeToControls((control as TabControl).Controls);
                    }
                    else if (control is TabPage)
                    {
                        (control as TabPage).BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                        (control as TabPage).ForeColor = System.Drawing.Color.White;
                        // TabPage derives from Panel, so this test must stay ahead of the Panel
                        // branch, or tab pages would get the panel shade 35 instead of 45.
                        ApplyDarkModeToControls((control as TabPage).Controls);
                    }
                    else if (control is Panel)
                    {
                        (control as Panel).BackColor = System.Drawing.Color.FromArgb(35, 35, 35);
                        (control as Panel).ForeColor = System.Drawing.Color.White;
                        // Anything derived from Panel other than a TabPage, such as
                        // FlowLayoutPanel or TableLayoutPanel, lands here with the darker 35
                        // shade.
                        ApplyDarkModeToControls((control as Panel).Controls);
                    }
                    else if (control is ContextMenuStrip)
                    {
                        (control as ContextMenuStrip).BackColor = System.Drawing.Color.FromArgb(35, 35, 35);
                        (control as ContextMenuStrip).ForeColor = System.Drawing.Color.White;
                        // ContextMenuStrip derives from ToolStrip, which is why its test sits
                        // before the ToolStrip branch.
                        ApplyDarkModeToControls((control as ContextMenuStrip).Controls);
                    }
                    else if (control is ToolStrip)
                    {
                        (control as ToolStrip).BackColor = System.Drawing.Color.FromArgb(35, 35, 35);
                        (control as ToolStrip).ForeColor = System.Drawing.Color.White;
                        // MenuStrip and StatusStrip derive from ToolStrip and get these colors in
                        // this branch.
                        ApplyDarkModeToControls((control as ToolStrip).Controls);
                    }
                    else if (control is ToolStripDropDown)
                    {
                        (control as ToolStripDropDown).BackColor = System.Drawing.Color.FromArgb(35, 35, 35);
                        (control as ToolStripDropDown).ForeColor = System.Drawing.Color.White;
                        ApplyDarkModeToControls((control as ToolStripDropDown).Controls);
                    }
                    else if (control is ToolStripDropDownMenu)
                    {
                        (control as ToolStripDropDownMenu).BackColor = System.Drawing.Color.FromArgb(35, 35, 35);
                        (control as ToolStripDropDownMenu).ForeColor = System.Drawing.Color.White;
                        ApplyDarkModeToControls((control as ToolStripDropDownMenu).Controls);
                    }
                    else if (control is PropertyGrid)
                    {
                        (control as PropertyGrid).BackColor = System.Drawing.Color.FromArgb(35, 35, 35);
                        (control as PropertyGrid).ForeColor = System.Drawing.Color.White;
                        ApplyDarkModeToControls((control as PropertyGrid).Controls);
                    }
                    else if (control is DataGridView)
                    {
                        (control as DataGridView).BackgroundColor = System.Drawing.Color.FromArgb(45, 45, 45); ;
                        (control as DataGridView).ForeColor = System.Drawing.Color.White;

                        // Cell foreground/background
                        DataGridView dataGridView = control as DataGridView;
                        // DataGridView paints its empty area from BackgroundColor rather than
                        // BackColor. Cells and headers are colored through their default cell
                        // styles: headers at 60, rows at 50 and alternate rows at 55, so the
                        // stripes stay visible.
                        dataGridView.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(60, 60, 60);
                        dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;

                        dataGridView.RowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(50, 50, 50); // Very dark gray
                        dataGridView.RowsDefaultCellStyle.ForeColor = System.Drawing.Color.White; ;

                        dataGridView.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(55, 55, 55);         // Mid Dark gray
                        dataGridView.AlternatingRowsDefaultCellStyle.ForeColor = System.Drawing.Color.White;

                        // Border
                        dataGridView.GridColor = System.Drawing.Color.FromArgb(70, 70, 70); ;
                        // Without this, the header cell style colors above are ignored while
                        // visual styles are enabled, and the headers keep the system theme.
                        dataGridView.EnableHeadersVisualStyles = false;

                    }
                    else
                    {
                        // Unmatched control types have their type name written to standard output.
                        // They get (40,40,40) with yellow text, which sets them apart from the
                        // white text used by every listed type.
                        Console.WriteLine(control.GetType());
                        control.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
                        control.ForeColor = System.Drawing.Color.Yellow;
                        // Unmatched containers are descended as well, so their children still get
                        // the styling of their own types.
                        ApplyDarkModeToControls(control.Controls);
                    }

                }
                catch
                {
                    // Ignore errors and keep going
                }

                // Checked outside the try, so it still runs when a branch threw. It reaches the
                // children of types whose branch does not recurse itself, such as NumericUpDown
                // with its internal edit and button controls.
                if (control.HasChildren == true)
                {
                    ApplyDarkModeToControls(control.Controls);
                }

            }


        }
    }

}
