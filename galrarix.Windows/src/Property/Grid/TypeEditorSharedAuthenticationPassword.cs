/*
 * Lets a property grid edit a shared authentication credential held in a
 * TypeEditorUserMappingParms buffer. A buffer with text but no "AuthRef:" prefix is a plain
 * password and is edited in the password dialog. An empty buffer, or one with the prefix, opens
 * the web header authentication dialog limited to Basic, run through the parms' gateway or a local
 * gateway built on its core. The token from that dialog is stored back with the "AuthRef:" prefix.
 * EditValue has no try/catch, so errors reach the caller.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorSharedAuthenticationPassword : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (value != null &&
				value is TypeEditorUserMappingParms)
			{
				TypeEditorUserMappingParms p = (TypeEditorUserMappingParms)value;

                // For example, "secret" goes to the password dialog, while "" and "AuthRef:abc" go
                // to the authentication dialog.
                if (p.buffer.Length > 0 && !p.buffer.StartsWith("AuthRef:"))
                {
                    string sourceCode = p.buffer;
                    string itemName = context.PropertyDescriptor.Name;

                    galrarix.Windows.Property.Grid.Password frm = new galrarix.Windows.Property.Grid.Password();
                    if (frm.Display(itemName, ref sourceCode) == true)
                    {
                        // The password branch changes p in place and returns that same object, not
                        // a copy.
                        p.buffer = sourceCode;
                        return p;
                    }
                    else
                    {
                        return value;
                    }
                }
                else
                {
                    // A non-null gateway selects remote mode; otherwise a gateway is assembled
                    // locally from p.core below.
                    if (p.gateway != null)
                    {
                        Localization loc = new Localization(p.localization);
                        // The stored reference is passed without its prefix, so "AuthRef:abc"
                        // arrives as "abc"; Replace removes every occurrence of the prefix, not
                        // only a leading one.
                        galrarix.Windows.Security.WebHeaderAuthentication frm = new Security.WebHeaderAuthentication(
                                                                                p.userSessionID,
                                                                                p.gateway, 
                                                                                p.serviceCode,
                                                                                p.buffer.Replace("AuthRef:", ""),
                                                                                "",
                                                                                "",
                                                                                true,
                                                                                loc);
                        frm._restrictTo = "Basic";

                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            // In gateway mode the token is stored with the "AuthRef:" prefix,
                            // as in the local branch.
                            p.buffer = "AuthRef:" + frm._resultToken;
                            return new TypeEditorUserMappingParms(p.buffer, p.gateway, p.userSessionID, p.serviceCode, p.productItemGateway, p.localization);
                        }
                        else
                        {
                            return value;
                        }
                    }
                    else
                    {
                        // Builds a gateway that works only against the local core, with remote
                        // access switched off, so the same authentication dialog can run without a
                        // remote gateway.
                        galrarix.Gateway.Main gateway = new galrarix.Gateway.Main();
                        gateway.coreLocal = p.core;
                        gateway.remoteIsActive = false;
                        gateway.localIsActive = true;

                        Localization loc = new Localization(p.localization);
                        galrarix.Windows.Security.WebHeaderAuthentication frm = new Security.WebHeaderAuthentication(
                                                                        p.userSessionID,
                                                                        gateway,
                                                                        p.serviceCode,
                                                                        p.buffer.Replace("AuthRef:", ""),
                                                                        "",
                                                                        "",
                                                                        true,
                                                                        loc);
                        frm._restrictTo = "Basic";

                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            // p.buffer is updated before the copy is made, so the incoming parms
                            // also holds the new reference.
                            p.buffer = "AuthRef:" + frm._resultToken;
                            return new TypeEditorUserMappingParms(p.buffer, p.core, p.userSessionID, p.serviceCode, p.productItemGateway, p.localization);
                        }
                        else
                        {
                            return value;
                        }
                    }                        
                }
			}
			else
			{
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
