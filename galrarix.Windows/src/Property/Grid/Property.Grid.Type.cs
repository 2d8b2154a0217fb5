/*
 * Delegate types for property grid events: one carries SpecEventArgs, the others Windows Forms
 * key-down and leave arguments.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Grid
{
    public delegate void SpecEventHandler(object sender, SpecEventArgs e);
    public delegate void SpecEventHandler_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e);
    public delegate void SpecEventHandler_Leave(object sender, System.EventArgs e);
}
