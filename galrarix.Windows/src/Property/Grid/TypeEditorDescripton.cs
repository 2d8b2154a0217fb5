/*
 * Lets a property grid edit a dictionary description, picking the dialog by whether the
 * description already has a dictionary ID. An empty ID opens the description editor, and any other
 * ID opens the dictionary lookup. An accepted edit returns a new DetailsEdit for the same product
 * item and description, and a cancelled one returns the incoming value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorDescripton : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			galrarix.Schema.Dictionary.DetailsEdit di;

			try
			{				
				di = null;
				if (value != null)
				{					
					di = ((galrarix.Schema.Dictionary.DetailsEdit)value);
				}

				// The loop runs again only when the lookup answers Retry; every other path either
				// returns or reaches the break below.
				while (true)
				{
					if (di.description.dictionaryID == System.Guid.Empty)
					{
						Studio.EditDescription frmDescription = new Studio.EditDescription();
						if (frmDescription.Display("Edit Description", di) == true)
						{
							return new galrarix.Schema.Dictionary.DetailsEdit(di.productItem, di.description);
						}
						else
						{
							return value;
						}
					}
					else
					{
						//lookup description
						Lookup.Dictionary frm = new Lookup.Dictionary();					
						DialogResult result = frm.Display("", di, true);
						switch (result)
						{
							case DialogResult.OK:
								//continue on
								break;

							case DialogResult.Retry:
								// Retry skips the break below and tests the ID again, so if the
								// lookup left it empty the next pass opens the description editor
								// instead.
								continue;

							default:
								return value;
						}
					}

					break;
				}

				return new galrarix.Schema.Dictionary.DetailsEdit(di.productItem, di.description);
			}
			catch (Exception error)
			{
				// Errors leave the grid with null rather than the incoming value.
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				return null;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
