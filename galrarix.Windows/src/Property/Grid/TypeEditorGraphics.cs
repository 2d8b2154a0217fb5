/*
 * Lets a property grid edit an icon or image through a modal graphics dialog.
 * TypeEditorGraphicsParms pairs the graphic object with its category and shows "(None)" when no
 * graphic is set, or the category name otherwise. The editor passes the parms to the dialog and,
 * on OK, returns new parms built from its fields.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorGraphicsParms
	{
		public enum Category
		{
			Icon,
			Image
		}

		public TypeEditorGraphicsParms.Category category;
		public object buffer;

		public TypeEditorGraphicsParms(TypeEditorGraphicsParms.Category category, object buffer)
		{
			this.category = category;
			this.buffer = buffer;
		}

		public override string ToString()
		{
			if (this.buffer == null)
			{
				return "(None)";
			}

			return this.category.ToString();
		}
	}

	public class TypeEditorGraphics : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			string sourceCode = "";

			try
			{
				Studio.EditGraphics frm = new Studio.EditGraphics();

				if (value is TypeEditorGraphicsParms)
				{
					TypeEditorGraphicsParms p = (TypeEditorGraphicsParms)value;
					if (frm.Display("", p) == true)
					{
						// Category and buffer are read from p after the dialog closes, so whatever
						// the dialog left in them becomes the new value.
						return new TypeEditorGraphicsParms(
								p.category,
								p.buffer);
					}
					else
					{
						return value;
					}
				}
				else
				{
					return value;
				}
			}
			catch (Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				return sourceCode;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
