/*
 * Lets a property grid choose the table that a join points at, using the table lookup dialog. The
 * current link ID is placed in a blank table item so the dialog starts from it. On OK the chosen
 * table's ID is returned in a new DetailsEditJoinTableID for the same product, and cancel or an
 * error keeps the old value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorJoinTableID : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				if (value == null)
				{
					return value;
				}

                Schema.Field.DetailsEditJoinTableID o = (Schema.Field.DetailsEditJoinTableID)value;
                Schema.Table.Item tableItem = new Schema.Table.Item();
                tableItem.ID = o.linkID;

				galrarix.Windows.Lookup.Table frm = new galrarix.Windows.Lookup.Table(o.productItem, tableItem, true);
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return value;
                }

				return new Schema.Field.DetailsEditJoinTableID(o.productItem, frm.tableItem.ID);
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
