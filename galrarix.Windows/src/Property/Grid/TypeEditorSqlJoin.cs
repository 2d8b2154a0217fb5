/*
 * Lets a property grid edit a field's SQL join text with the table join dialog. The join text and
 * link ID are copied into a scratch field item that the dialog receives, so the incoming object is
 * changed only after OK.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorSqlJoin : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				if (value == null)
				{
					return value;
				}

                Schema.Field.DetailsEditSqlJoin o = (Schema.Field.DetailsEditSqlJoin)value;
                galrarix.Schema.Field.Item fieldItem = new galrarix.Schema.Field.Item();
                fieldItem.linkID = o.linkID;
                fieldItem.sql.join = o.sqlJoin;
				galrarix.Windows.Studio.TableJoin frm = new galrarix.Windows.Studio.TableJoin(o.productItem, o.rootTableID, fieldItem, o.fieldJoinMode);

				if (frm.ShowDialog() != DialogResult.OK)
				{
					return value;
				}
				
				// Accepted join text passes through BackCompatTags first, then goes into both the
				// original object and a new DetailsEditSqlJoin for the same product, root table
				// and link.
				fieldItem.sql.join = galrarix.Library.Strings.BackCompatTags(fieldItem.sql.join);

                o.sqlJoin = fieldItem.sql.join;
				return new galrarix.Schema.Field.DetailsEditSqlJoin(o.productItem,
                                                              o.rootTableID,
                                                              o.linkID,
                                                              o.sqlJoin);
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
