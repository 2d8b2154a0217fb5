/*
 * A property grid editor that opens the EditText window modally, titled with the property's name,
 * to edit the value as text. OK returns the window's _buffer. Cancel or an exception returns the
 * original value unchanged.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	/// <summary>
	/// Edits a multi-line text property (comments, notes) in the text editor window.
	/// </summary>
	public class TypeEditorText : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				// A null value is edited as an empty string. Other values are edited through
				// ToString, so OK always returns a string.
				string buffer = value != null ? value.ToString() : "";
				string title = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.Name : "";
				galrarix.Windows.Misc.EditText frm = new galrarix.Windows.Misc.EditText(title, buffer);
				if (frm.ShowDialog() == DialogResult.OK)
				{
					return frm._buffer;
				}
				return value;
			}
			catch (Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the grid show an ellipsis button that calls EditValue.
			return UITypeEditorEditStyle.Modal;
		}
	}
}
