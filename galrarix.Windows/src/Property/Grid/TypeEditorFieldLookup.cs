/*
 * Edits a field's lookup settings by opening the lookup selection dialog on a working copy. The
 * incoming DetailsEditFieldLookup is rebuilt around a clone of its lookupDetails, so the dialog
 * changes only the copy. OK returns that copy, while any other result or an error returns the
 * untouched original.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorFieldLookup : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				if (value == null)
				{
					return value;
				}

                // A value of any other type throws here and is caught, so the grid keeps its
                // original value.
                Schema.Field.DetailsEditFieldLookup o = (Schema.Field.DetailsEditFieldLookup)value;
                galrarix.Schema.Field.DetailsEditFieldLookup result = new galrarix.Schema.Field.DetailsEditFieldLookup(
                                                                                                        o.productItem,
                                                                                                        o.fieldItem,
                                                                                                        o.lookupDetails.Clone());

                galrarix.Windows.Studio.StudioLookupSelect frm = new galrarix.Windows.Studio.StudioLookupSelect(result);
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return value;
                }

                return result;
			}
			catch (Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
