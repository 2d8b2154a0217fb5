/*
 * Lets a property grid edit an inherited table join by opening the table-inherit join dialog on
 * the current DetailsEditSqlInheritTableJoin. On OK it returns a new object built from the
 * original's product item, table item and link ID, so any change the dialog made to those is kept.
 * Cancel, a null value or an error returns the incoming value.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorSqlInheritTableJoin : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				if (value == null)
				{
					return value;
				}

                // A value of any other type throws here, the error is logged, and the grid keeps
                // its value.
                Schema.Field.DetailsEditSqlInheritTableJoin original = (Schema.Field.DetailsEditSqlInheritTableJoin)value;
                Schema.Field.Item fieldItem = new Schema.Field.Item();
                fieldItem.linkID = original.linkID;

                Windows.Studio.TableInheritJoin frm = new Studio.TableInheritJoin(original);
				if (frm.ShowDialog() != DialogResult.OK)
				{
					return value;
				}
				
				Schema.Field.DetailsEditSqlInheritTableJoin result = new Schema.Field.DetailsEditSqlInheritTableJoin(original.productItem,
                                                                                                                original.tableItem,
                                                                                                                original.linkID);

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
