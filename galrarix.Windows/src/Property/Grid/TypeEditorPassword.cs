/*
 * Edits a string property through a modal password dialog labelled with the property's name from
 * the grid context. The current value's text seeds the dialog; OK returns the edited string and
 * cancel returns the incoming value.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorPassword : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			string sourceCode = "";

			try
			{
				if(value != null)
				{
					sourceCode = value.ToString();
				}

				string itemName = context.PropertyDescriptor.Name;

				galrarix.Windows.Property.Grid.Password frm = new galrarix.Windows.Property.Grid.Password();
				if(frm.Display(itemName, ref sourceCode) == true)
				{
					return sourceCode;
				}
				else
				{
					return value;
				}
			}
			catch(Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				// The error path returns sourceCode, which holds the original text if it was read
				// before the failure, or an empty string otherwise.
				return sourceCode;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
