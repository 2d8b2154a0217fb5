/*
 * Lets a property grid pick an SQL Server name from a modal list of SQL Servers, seeded with the
 * current value's text. On OK the value becomes the selected item's description string, whatever
 * type came in. Cancel or an error returns the incoming value.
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
	public class TypeEditorSqlServer : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{				
				string buffer = "";
				if (value != null)
				{
					buffer = value.ToString();
				}

				galrarix.Windows.Lookup.List frm = new galrarix.Windows.Lookup.List("SQL Servers", galrarix.Windows.Lookup.List.Mode.MsSqlServers, buffer);
				if (frm.ShowDialog() == DialogResult.OK)
				{
					value = frm._currentItem.description;
					return value;
				}
				else
				{
					return value;
				}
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
