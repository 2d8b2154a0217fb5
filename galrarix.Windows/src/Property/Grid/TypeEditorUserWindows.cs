/*
 * Lets a property grid pick a Windows user or group name, held in TypeEditorUserWindowsEdit
 * together with a core, localization and lookup mode. The editor opens the Windows user lookup in
 * that mode with the current name. On OK it returns a new edit object carrying the chosen name and
 * the same core, mode and localization.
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
	public class TypeEditorUserWindowsEdit
	{
		public galrarix.Core core;
		public galrarix.Localization localization;
		public string user = "";
		public galrarix.Windows.Lookup.UserWindows.Mode mode = Lookup.UserWindows.Mode.UsersAndGroups;

		public TypeEditorUserWindowsEdit(galrarix.Core core, string user, galrarix.Windows.Lookup.UserWindows.Mode mode, galrarix.Localization localization)
		{
			this.core = core;
			this.user = user;
			this.mode = mode;
			this.localization = localization;
		}

        public override string ToString()
        {
            return user;
        }
	}

	public class TypeEditorUserWindows : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				if (value != null)
				{
					// A non-null value of any other type throws here, and the catch returns null.
					TypeEditorUserWindowsEdit p = (TypeEditorUserWindowsEdit)value;

					// The core is not given to the lookup; it is only carried through into the
					// result.
					galrarix.Windows.Lookup.UserWindows frm = new galrarix.Windows.Lookup.UserWindows(p.mode, "", p.user, new galrarix.Windows.Localization(p.localization));
					if (frm.ShowDialog() == DialogResult.OK)
					{
						value = new TypeEditorUserWindowsEdit(p.core, frm._user, p.mode, p.localization);
						return value;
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
				return null;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
