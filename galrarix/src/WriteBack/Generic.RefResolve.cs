/*
 * Resolves special reference prefixes in a single writeback cell value, rewriting it in place
 * through the ref parameter. Values longer than eight characters that contain a colon or "@" go
 * through three steps in sequence, so one step's output can feed the next. First, values carrying
 * the "_@x" marker are decrypted. Then a "SysProp:" prefix is swapped for a global setting, and an
 * "AuthRef:" prefix is swapped for one field of a stored authentication entry. Each failure adds
 * an InvalidValue status for the row, column and record tag and returns false.
 */
using galrarix.Library;
using galrarix.Types;
using galrarix.Types.Writeback;
using System;

namespace galrarix.WriteBack
{
	public partial class Generic
	{
		#region PropertyRefResolve

/// <summary>
/// Returns true when the value is left unchanged or resolved, and false once an error status has
/// been recorded; c and rowIndex are used only to locate that error.
/// </summary>
public bool ValueSpecialRefResolve(ref string sValue, galrarix.Types.Writeback.DataList dataList, ref StatusList  statusList
	 , galrarix.Types.Writeback.DataRecordItem  recordItem, int c, int rowIndex)
	{
		bool proceed = true;
		// Values of eight characters or fewer, or with neither ':' nor '@', pass through unchanged
		// and return true.
		if (sValue.Length > 8)
		{
			if (sValue.Contains(":") || sValue.Contains("@"))
			{
				// Decryption runs first, so a decrypted result that begins with SysProp: or
				// AuthRef: is still resolved by the checks below.
				if (sValue.Contains("_@x"))
				{
					sValue = galrarix.Library.Data.DecryptPrivate_xAll(sValue, App.processID);
					proceed = true;
				}
				if (sValue.StartsWith("SysProp:"))
				{
					string code = galrarix.Library.Strings.MidZ(sValue, "SysProp:".Length, sValue.Length).Trim();
					// The code after the prefix is trimmed and looked up as "Def.Global." plus
					// code; getting the fallback string back means the setting is missing.
					string other = _core.server.settings.Find("Def.Global." + code, "!!~~");
					if (other.Equals("!!~~"))
					{
						StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue,
							LanguageTextGet("SystemProperties")+" - "+LanguageTextGet("ItemNotFound") + ": " + code, rowIndex, c, recordItem.tag);
						return false;
					}
					sValue = other;
					proceed = true;
				}
				// This check follows the SysProp step, so a global setting whose value starts with
				// "AuthRef:" is resolved again here.
				if (sValue.StartsWith("AuthRef:"))
				{
					// Trace of "AuthRef:UserName:MyCode": code is the text after the last colon,
					// "MyCode"; sub drops the first "AuthRef:" to give "UserName:MyCode", then
					// keeps the text before its first colon, "UserName".
					string code = galrarix.Library.Strings.GroomWhiteSpace(galrarix.Library.Strings.MidZ(sValue, sValue.LastIndexOf(":") + 1, sValue.Length));
					string sub = galrarix.Library.Strings.ReplaceFirst(sValue, "AuthRef:", "");
					sub = galrarix.Library.Strings.GroomWhiteSpace(galrarix.Library.Strings.MidZ(sub, 0, sub.IndexOf(":")));
					galrarix.Library.AuthenticationTypes av = new galrarix.Library.AuthenticationTypes();
					if (code.Length == 0)
					{
						StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue,
							LanguageTextGet("SecurityAuthenticationSharedNames") + " - Require a code e.g. 'AuthRef:UserName:MyCode'",
							rowIndex, c, recordItem.tag);
						return false;
					}
					try
					{
						// The entry is found under the key AuthenticationTypes builds from code;
						// an empty result means no entry, and any exception from lookup or parsing
						// becomes an error status carrying the exception message.
						string av_raw = _core.server.settings.Find(av.SystemKey(code), "").ToString();
						if (av_raw.Length == 0)
						{
							StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue,
								LanguageTextGet("SecurityAuthenticationSharedNames") + " - "+LanguageTextGet("ItemNotFound")+": " + sValue, rowIndex, c, recordItem.tag);
							return false;
						}
						av = av.SerializeReadString(av_raw);
					}
					catch (Exception ex)
					{
						StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue,
							LanguageTextGet("SecurityAuthenticationSharedNames") + " - ERROR : "+ sValue + "  "+ ex.Message, rowIndex, c, recordItem.tag);
						return false;
					}
					// Expired entries are rejected before any field is read.
					if (av.HasExpired())
					{
						StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue,
							LanguageTextGet("SecurityAuthenticationSharedNames") + " - "+LanguageTextGet("IntervalExpired")+": " + sValue, rowIndex, c, recordItem.tag);
						return false;
					}
					// Sub-code matching ignores case, and most fields accept aliases, e.g. "Pwd"
					// and "UserPassword" both select the password.
					if (sub.Equals("User", StringComparison.OrdinalIgnoreCase) || sub.Equals("UserName", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.userName;
						proceed = true;
					}
					else if (sub.Equals("Password", StringComparison.OrdinalIgnoreCase) || sub.Equals("Pwd", StringComparison.OrdinalIgnoreCase) || sub.Equals("UserPwd", StringComparison.OrdinalIgnoreCase) || sub.Equals("UserPassword", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.userPwd;
						proceed = true;
					}
					else if (sub.Equals("tenantID", StringComparison.OrdinalIgnoreCase) || sub.Equals("tenant", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.tenantID;
						proceed = true;
					}
					else if (sub.Equals("clientID", StringComparison.OrdinalIgnoreCase) || sub.Equals("client", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.clientID;
						proceed = true;
					}
					else if (sub.Equals("secret", StringComparison.OrdinalIgnoreCase) || sub.Equals("secretKey", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.secret;
						proceed = true;
					}
					else if (sub.Equals("scope", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.scope;
						proceed = true;
					}
					else if (sub.Equals("other", StringComparison.OrdinalIgnoreCase))
					{
						sValue = av.other;
						proceed = true;
					}
					else if (sub.Length == 0)
					{
						// An empty sub-code, as in "AuthRef::MyCode", selects the password field.
						sValue = av.userPwd;
						proceed = true;
					}
					else
					{
						// Any other sub-code fails, and the full input value is reported with the
						// list of accepted names.
						StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue,
							LanguageTextGet("SecurityAuthenticationSharedNames") + " - Invalid Sub Code valid values are UserName, Password, TenantID, ClientID, Secret, Scope and Other " +
							" e.g. 'AuthRef:UserName:MyName' : " + sValue, rowIndex, c, recordItem.tag);
						return false;
					}

				}
			}
		}
		return proceed;
	}
		#endregion
	}
}
