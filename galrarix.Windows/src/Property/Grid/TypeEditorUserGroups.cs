/*
 * Lets a property grid pick a user group, either through a gateway or directly against a core,
 * depending on whether the incoming DetailsEdit has a gateway item. Each mode builds a fresh
 * DetailsEdit that carries over only the current group's ID, then shows the user groups dialog on
 * it with a localized title. OK returns that fresh object, cancel returns the incoming value, and
 * an error returns null.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorUserGroups : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				galrarix.Server.UserGroup.DetailsEdit di;
                galrarix.Server.UserGroup.DetailsEdit diResult = null;
				bool useGateway = false;
				string titleBarText = "User Groups";

				di = null;
				if (value != null)
				{
					di = (galrarix.Server.UserGroup.DetailsEdit)value;

                    if (di.itemGateway != null)
                    {
                        useGateway = true;
                    }

					// The localized caption replaces the default "User Groups" only when a value
					// is present.
					titleBarText = di.localization.GetText("UserGroups");
				}

				if (useGateway == true)
				{
					if (value != null)
					{
						diResult = new Server.UserGroup.DetailsEdit(
							di.gatewayObj,
							di.userSessionID,
							di.serviceCode,
							new Types.UserGroup.Item(),
							di.localization);
						// Only the ID is copied into the new item, so the dialog starts from the
						// selected group without sharing the original item.
						diResult.itemGateway.ID = di.itemGateway.ID;
					}

					Lookup.UserGroups frm = new Lookup.UserGroups(di.gatewayObj as galrarix.Gateway.Main, di.localization);
                    if (frm.Display(titleBarText, diResult) == true)
					{
                        return diResult;
					}
					else
					{
                        return value;
					}
				}
				else
				{
					if (value != null)
					{
                        diResult = new Server.UserGroup.DetailsEdit(di.core, new galrarix.Server.UserGroup.Item(di.core), di.localization);
                        diResult.item.ID = di.item.ID;
					}

					Lookup.UserGroups frm = new Lookup.UserGroups(di.core, di.localization);
                    if (frm.Display(titleBarText, diResult) == true)
					{
                        return diResult;
					}
					else
					{
						return value;
					}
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
