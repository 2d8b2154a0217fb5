/*
 * Lets a property grid edit a user mapping string in either gateway or local mode.
 * TypeEditorUserMappingParms carries the mapping text in buffer plus what each mode needs: core
 * and product item for local use, or gateway, service code and gateway product item for remote
 * use. The editor chooses the mode by whether gateway is set and opens the user mapping dialog
 * with the buffer text. On OK it returns new parms in the same mode that hold the edited text.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorUserMappingParms
	{
		public galrarix.Schema.Product.Item productItem;

		public Core core;
		public Guid userSessionID;
		public galrarix.Types.Product.Item productItemGateway;
		public galrarix.Gateway.Main gateway;
		public galrarix.Localization localization;

		public string buffer = "";
		public string serviceCode = "";

		/// <summary>
		/// This is the local-mode constructor; gateway stays null, which sends EditValue down the
		/// local branch.
		/// </summary>
		public TypeEditorUserMappingParms(string buffer, Core core, Guid userSessionID, galrarix.Schema.Product.Item productItem, galrarix.Localization localization)
		{
			this.buffer = buffer;
			this.productItem = productItem;
			this.core = core;
			this.userSessionID = userSessionID;
			this.localization = localization;
		}

		/// <summary>
		/// This is the gateway-mode constructor; the object is cast with as, so anything that is
		/// not a Gateway.Main leaves gateway null and the parms are then handled as local.
		/// </summary>
		public TypeEditorUserMappingParms(string buffer, object gatewayObj, Guid userSessionID, string serviceCode, galrarix.Types.Product.Item productItemGateway, galrarix.Localization localization)
		{
			this.buffer = buffer;
			this.productItemGateway = productItemGateway;
			this.gateway = gatewayObj as galrarix.Gateway.Main;
			this.userSessionID = userSessionID;
			this.serviceCode = serviceCode;
			this.localization = localization;
		}

        /// <summary>
        /// Returns the mapping text, which is both what the grid shows and what EditValue passes to
        /// the dialog.
        /// </summary>
        public override string ToString()
        {
            return this.buffer;
        }
    }

	public class TypeEditorUserMapping : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				TypeEditorUserMappingParms p;
				if (value != null &&
					value is TypeEditorUserMappingParms)
				{
					p = (TypeEditorUserMappingParms)value;

					// Mode is decided only by gateway being non-null, so both constructors' field
					// sets must stay consistent with this test.
					if (p.gateway != null)
					{
						galrarix.Windows.Lookup.UserMapping frm = new galrarix.Windows.Lookup.UserMapping(p.gateway,
                                                                                                p.userSessionID,
                                                                                                p.serviceCode,
                                                                                                p.productItemGateway,
                                                                                                new galrarix.Windows.Localization(p.localization));

						string sourceCode = value.ToString();
						if (frm.Display("", ref sourceCode) == true)
						{
							// p.buffer is set before copying, so the incoming parms also hold the
							// new text.
							p.buffer = sourceCode;
							return new TypeEditorUserMappingParms(p.buffer, p.gateway, p.userSessionID, p.serviceCode, p.productItemGateway, p.localization);
						}
						else
						{
							return value;
						}
					}
					else
					{
						galrarix.Windows.Lookup.UserMapping frm = new galrarix.Windows.Lookup.UserMapping(p.userSessionID,
                                                                                              p.core,
                                                                                              p.productItem,
                                                                                              new galrarix.Windows.Localization(p.localization));

						string sourceCode = value.ToString();
						if (frm.Display("", ref sourceCode) == true)
						{
							p.buffer = sourceCode;
							return new TypeEditorUserMappingParms(p.buffer, p.core, p.userSessionID, p.productItem, p.localization);
						}
						else
						{
							return value;
						}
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
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
