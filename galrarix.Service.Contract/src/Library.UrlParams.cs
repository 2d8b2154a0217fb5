/*
 * Reads, rewrites and encodes request parameters and URLs for the REST service. Values come from a
 * supplied NameValueCollection, such as posted fields, or from the current WebOperationContext's
 * UriTemplateMatch query parameters when that collection is null. Most getters then run a shared
 * chain: follow a "_redirect_" pointer to another parameter, return an "ERROR: Access denied"
 * string for "_Expression(" values or brace values containing "{=" or "{_", and hand long values
 * containing "_@x" to DecryptPrivate_xAll. Language, media-type and URL-root helpers are built on
 * these getters. The mutators edit either a collection passed by ref or the live query-parameter
 * collection, which later reads of that collection then see.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;

using galrarix.Engine;

using galrarix.Types;



using galrarix.Client;

using Newtonsoft.Json;

namespace galrarix.Service.Contract
{
	public partial class Library
	{
		/// <summary>
		/// Returns the "language" query parameter when it is non-empty. Otherwise, if
		/// applyBrowserLanguage is set, it scans the Accept-Language entries in header order and
		/// ignores q weights. The first entry matching a listed prefix decides. "de-DE,fr;q=0.8"
		/// gives "de", "nl,it" gives "it" because "nl" matches nothing, and "en-US,de" gives ""
		/// because an "en" entry stops the scan with no language. The result is "" when nothing
		/// matches.
		/// </summary>
		public static string LanguageDefaultGet(bool applyBrowserLanguage)
		{
			string language = Library.UrlParamValueGet("language", "");
			if (language.Length > 0)
			{
				return language;
			}

			if (applyBrowserLanguage)
			{
				string agentBrowserLanguage = "";
				// Reading the header needs a current web operation context; any exception here is
				// swallowed and leaves the header as "", so the method returns "".
				try
				{
					agentBrowserLanguage = WebOperationContext.Current.IncomingRequest.Headers["Accept-Language"];
				}
				catch { }

				// A missing or empty header leaves language as "" from the failed query lookup
				// above.
				if (agentBrowserLanguage == null) { return language; }
				if (agentBrowserLanguage.Length == 0) { return language; }

				string[] ls = agentBrowserLanguage.Split(',');
				foreach (string l in ls)
				{
					// Blank entries, such as the gap in "de,,fr", are skipped so the scan moves on
					// to the next entry.
					if (l?.Trim()?.Length > 0)
					{
						if (l.StartsWith("en", StringComparison.OrdinalIgnoreCase)) { break; }
						if (l.StartsWith("es", StringComparison.OrdinalIgnoreCase)) { language = "es"; break; }
						if (l.StartsWith("pt", StringComparison.OrdinalIgnoreCase)) { language = "pt"; break; }
						if (l.StartsWith("de", StringComparison.OrdinalIgnoreCase)) { language = "de"; break; }
						if (l.StartsWith("fr", StringComparison.OrdinalIgnoreCase)) { language = "fr"; break; }
						if (l.StartsWith("it", StringComparison.OrdinalIgnoreCase)) { language = "it"; break; }
						if (l.StartsWith("fr", StringComparison.OrdinalIgnoreCase)) { language = "fr"; break; }
						if (l.StartsWith("ja", StringComparison.OrdinalIgnoreCase)) { language = "ja"; break; }
						// The specific Chinese prefixes are tested before the bare "zh" prefix, so
						// "zh-TW" maps to "zh-tw" while any other "zh" variant maps to "zh-cn".
						if (l.StartsWith("zh-ch", StringComparison.OrdinalIgnoreCase)) { language = "zh-cn"; break; }
						if (l.StartsWith("zh-tw", StringComparison.OrdinalIgnoreCase)) { language = "zh-tw"; break; }
						if (l.StartsWith("zh", StringComparison.OrdinalIgnoreCase)) { language = "zh-cn"; break; }
					}
				}
			}

			return language;
		}

		/// <summary>
		/// True exactly when FilterMediaTypeOverrideGet yields a non-empty target for this
		/// location.
		/// </summary>
		public static bool FilterMediaTypeOverridePresentGet(RestQueryDetails qdt, string currentLocation)
		{
			if (Library.FilterMediaTypeOverrideGet(qdt, currentLocation).Length > 0) { return true; }
			return false;
		}

		/// <summary>
		/// Maps the request's fltMediaType value to a view name to switch to, or "" when none
		/// applies. qdt must be non-null. The checks run top to bottom and each match overwrites
		/// mto, so the last matching group wins. Example: "Table Grid" becomes "tablegrid". "table"
		/// sets "table", then "grid" overwrites it with "tablegrid". Each target is set only if
		/// currentLocation does not already contain it, so no override is produced for a view the
		/// caller is already on.
		/// </summary>
		public static string FilterMediaTypeOverrideGet(RestQueryDetails qdt, string currentLocation)
		{
			string mto = ""; //3/3/12
			// Reads from the posted collection, falling back to the query string, and keeps only
			// the text after the last comma, so "table,chart" is treated as "chart".
			string fltMediaType = Library.UrlParamValueGet("fltMediaType", qdt.postCollection, "", true); //3/3/12
			if (fltMediaType.Length > 0)
			{
				// Spaces are removed and both strings are lower-cased, so every comparison below
				// is case-insensitive.
				currentLocation = currentLocation.ToLower();
				fltMediaType = fltMediaType.Replace(" ", "").Trim().ToLower();

				// "html" must match exactly, so a value such as "pagehtml" does not select the
				// basic table here.
				if (fltMediaType.Contains("basic") || fltMediaType.Equals("html"))
				{
					if (!currentLocation.Contains("tablebasic"))
					{
						mto = "tablebasic";
					}
				}
				else if (fltMediaType.Contains("table") || fltMediaType.Contains("default"))
				{
					// This test uses Equals rather than Contains, so a location like "tablegrid"
					// still gets "table" as the override.
					if (!currentLocation.Equals("table"))
					{
						mto = "table";
					}
				}

				if (fltMediaType.Contains("grid"))
				{
					if (!currentLocation.Contains("tablegrid"))
					{
						mto = "tablegrid";
					}
				}

				if (fltMediaType.Contains("menutree"))
				{
					if (!currentLocation.Contains("menutree"))
					{
						mto = "menutree";
					}
				}

				// The left and right variants are tested before plain "filterpane" because
				// "filterpane" is a substring of both.
				if (fltMediaType.Contains("filterpaneleft"))
				{
					if (!currentLocation.Contains("filterpaneleft"))
					{
						mto = "filterpaneleft";
					}
				}
				else if (fltMediaType.Contains("filterpaneright"))
				{
					if (!currentLocation.Contains("filterpaneright"))
					{
						mto = "filterpaneright";
					}
				}

				else if (fltMediaType.Contains("filterpane"))
				{
					if (!currentLocation.Contains("filterpane"))
					{
						mto = "filterpane";
					}
				}

				if (fltMediaType.Contains("menutabtop"))
				{
					if (!currentLocation.Contains("menutabtop"))
					{
						mto = "menutabtop";
					}
				}
				if (fltMediaType.Contains("menutabbottom"))
				{
					if (!currentLocation.Contains("menutabbottom"))
					{
						mto = "menutabbottom";
					}
				}
				if (fltMediaType.Contains("menutableft"))
				{
					if (!currentLocation.Contains("menutableft"))
					{
						mto = "menutableft";
					}
				}
				if (fltMediaType.Contains("menutabright"))
				{
					if (!currentLocation.Contains("menutabright"))
					{
						mto = "menutabright";
					}
				}
				// Short tokens map to longer names: "menuhor" gives "menuhorizontal" and
				// "menuvert" gives "menuvertical".
				if (fltMediaType.Contains("menuhor"))
				{
					if (!currentLocation.Contains("menuhor"))
					{
						mto = "menuhorizontal";
					}
				}
				if (fltMediaType.Contains("menuvert"))
				{
					if (!currentLocation.Contains("menuvert"))
					{
						mto = "menuvertical";
					}
				}
				// From here to the end is one else-if chain. Only the first of menupanel, pdf,
				// pagehtml, word, excel, silver, pivot, image and chart applies, and it overrides
				// anything set above. "gridchart" first gives "tablegrid", then "chart".
				if (fltMediaType.Contains("menupanel"))
				{
					if (!currentLocation.Contains("menupanel"))
					{
						mto = "menupanel";
					}
				}
				else if (fltMediaType.Contains("pdf"))
				{
					if (!currentLocation.Contains("pdf"))
					{
						mto = "pdf";
					}
				}
				else if (fltMediaType.Contains("pagehtml"))
				{
					if (!currentLocation.Contains("pagehtml"))
					{
						mto = "pagehtml";
					}
				}
				else if (fltMediaType.Contains("word"))
				{
					if (!currentLocation.Contains("word"))
					{
						mto = "word";
					}
				}
				else if (fltMediaType.Contains("excel"))
				{
					// Some targets are renamed: "excel" becomes "pageexcel", "silver" becomes
					// "tablesilverlight" and "image" becomes "pageimage".
					if (!currentLocation.Contains("excel"))
					{
						mto = "pageexcel";
					}
				}
				else if (fltMediaType.Contains("silver"))
				{
					if (!currentLocation.Contains("silver"))
					{
						mto = "tablesilverlight";
					}
				}
				else if (fltMediaType.Contains("pivot"))
				{
					if (!currentLocation.Contains("pivot"))
					{
						mto = "pivot";
					}
				}
				else if (fltMediaType.Contains("image"))
				{
					if (!currentLocation.Contains("image"))
					{
						mto = "pageimage";
					}
				}
				else if (fltMediaType.Contains("chart"))
				{
					if (!currentLocation.Contains("chart"))
					{
						mto = "chart";
					}
				}
			}

			return mto;
		}


		/// <summary>
		/// Normalises a split-on filter name in place. Null becomes "", and "none" or "&lt;ALL&gt;"
		/// in any case become "". A "+" combination keeps one side through CodeGroomForInvalidChars
		/// and tags it: "BooleanField:True+&lt;ALL&gt;" keeps the part before "+" and appends
		/// "(WithAll)", and "&lt;TOTAL&gt;+BooleanField:True" keeps the part after it and appends
		/// "[WithTotal]". Suffix tests run before prefix tests, and the plain words "all" and
		/// "total" count too. Any other name gets only the final grooming.
		/// </summary>
		public static void SplitNameGroom(ref string splitOnFilterName)
		{
			if (splitOnFilterName == null) { splitOnFilterName = ""; }
			if (splitOnFilterName.Length == 0) { return; }//2/23/08
			//1/5/08
			if (splitOnFilterName.ToLower().Equals("none") || splitOnFilterName.ToUpper().Equals("<ALL>")) { splitOnFilterName = ""; }

			//8/1/09
			//Allow user to select member with subsequent options
			//Example: BooleanField:True+<ALL>
			if (splitOnFilterName.Contains("+"))
			{
				// This is a plain EndsWith test, so any name with a "+" that ends in "all", such
				// as "A+ball", is also tagged "(WithAll)".
				if (splitOnFilterName.ToLower().EndsWith("<all>") || splitOnFilterName.ToLower().EndsWith("all"))
				{
					splitOnFilterName = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(splitOnFilterName, 0, splitOnFilterName.IndexOf("+")));
					splitOnFilterName = splitOnFilterName + "(WithAll)";
					return;
				}
			}

			//Example: BooleanField:True+<TOTAL>
			if (splitOnFilterName.Contains("+"))
			{
				if (splitOnFilterName.ToLower().EndsWith("<total>") || splitOnFilterName.ToLower().EndsWith("total"))
				{
					splitOnFilterName = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(splitOnFilterName, 0, splitOnFilterName.IndexOf("+")));
					splitOnFilterName = splitOnFilterName + "(WithTotal)";
					return;
				}
			}

			//Example: <ALL>+BooleanField:True
			if (splitOnFilterName.Contains("+"))
			{
				if (splitOnFilterName.ToLower().StartsWith("<all>") || splitOnFilterName.ToLower().StartsWith("all"))
				{
					// The slice starts one past the first "+", so the "<ALL>" or "<TOTAL>" prefix
					// and the "+" itself are both dropped.
					splitOnFilterName = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(splitOnFilterName, splitOnFilterName.IndexOf("+") + 1, splitOnFilterName.Length));
					splitOnFilterName = splitOnFilterName + "[WithAll]";
					return;
				}
			}

			//Example: <TOTAL>+BooleanField:True
			if (splitOnFilterName.Contains("+"))
			{
				if (splitOnFilterName.ToLower().StartsWith("<total>") || splitOnFilterName.ToLower().StartsWith("total"))
				{
					splitOnFilterName = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(splitOnFilterName, splitOnFilterName.IndexOf("+") + 1, splitOnFilterName.Length));
					splitOnFilterName = splitOnFilterName + "[WithTotal]";
					return;
				}
			}

			//1/6/08:This was added to consolidate the split on token across services on both client-and-server
			splitOnFilterName = galrarix.Library.Strings.CodeGroomForInvalidChars(splitOnFilterName).Replace(" ", "").Trim();
		}


		/// <summary>
		/// Uses UrlParamValueGet2 without in-clause merging, then optionally keeps only the text
		/// after the last comma: "a,b,c" becomes "c". Unlike the overload without a collection,
		/// this trim also applies to "&lt;&lt;" lists and to the returned default.
		/// </summary>
		public static string UrlParamValueGet(string name, NameValueCollection pc, string defaultValue, bool useLastValue)
		{
			string ret = Library.UrlParamValueGet2(name, pc, defaultValue, false);
			if (useLastValue)
			{
				if (ret.Contains(",")) { ret = galrarix.Library.Strings.MidZ(ret, ret.LastIndexOf(",") + 1, ret.Length); }
			}
			return ret;
		}

		public static string UrlParamValueGet(string name, NameValueCollection pc, string defaultValue = "")
		{
			// Plain collection lookup with the full value chain and no last-value trimming or
			// merging.
			return Library.UrlParamValueGet2(name, pc, defaultValue, false);
		}

		//4/4/13
		//AR's used to send a comma delimited list of  values, but large sets exceed HTTP transport
		//limitations so the actual list still comes across a single param, but entities are seperated
		//with a | character insread of delimited.  This just assembles them correctly for the inclause into 
		//a comma delimited list.
		public static string UrlParamValueGet2(string name, NameValueCollection pc, string defaultValue, bool mergeValuesAsInClause)
		{
			// Two sources are used. When pc is null, the query string is read. An empty name
			// yields the first query key's name rather than its value, and throws if there are no
			// keys. When pc is given, its values take priority, and a missing key falls back to
			// the query string and then to defaultValue.
			string ret = "";
			if (pc == null)
			{
				if (name.Length == 0) { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.AllKeys[0].ToString(); }//5/17/08
				else { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[name]; }

				if (ret == null) { return defaultValue; }//2/21/08
				if (ret.Length > 0)
				{
					// Only "_"-prefixed values other than "_SL..." get redirect, expression and
					// "_@x" handling here. The brace check further down still applies to every
					// non-empty value.
					if (ret.StartsWith("_") && !ret.StartsWith("_SL"))//4/4/08
					{
						if (ret.StartsWith("_redirect_"))
						{
							// "_redirect_other" makes the result the value of query parameter
							// "other", or defaultValue if that is absent. The redirected value
							// then continues through the same checks.
							string rn = ret.Replace("_redirect_", "").Trim();
							if (rn.Length > 0)
							{
								if (rn.Length == 0) { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.AllKeys[0].ToString(); }
								else { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[rn]; }
								if (ret == null) { return defaultValue; }
							}
						}

						// The error text is returned as if it were the parameter value, so callers
						// receive a string rather than an exception.
						if (ret.StartsWith("_Expression(")) return "ERROR: Access denied to filter expressions";

						// Only values longer than 9 characters that contain "_@x" go to
						// DecryptPrivate_xAll with App.processID. If it throws, the exception is
						// swallowed and the raw value continues to the brace check.
						if (ret.Length > 9)
						{
							if (ret.Contains("_@x"))
							{
								try
								{
									ret = galrarix.Library.Data.DecryptPrivate_xAll(ret, App.processID);
									return ret;
								}
								catch { }//5/6/11
							}
						}
					}

					//4/9/02 galrarix.Platform only encrypts strings that begin with "_"
					if (ret.Contains("{") && ret.Contains("}"))
					{
						// This brace check covers values that do not start with "_" as well, so
						// "a{=b}" is rejected just like "_{_x}".
						if (ret.Contains("{=") || ret.Contains("{_")) return "ERROR: Access denied to state values";
					}
				}
				return ret;
			}
			else
			{
				// A single value is returned as is. With several values, the last one wins unless
				// mergeValuesAsInClause is set, in which case all of them are joined.
				string[] values = pc.GetValues(name);
				if (values == null) { ret = null; }
				else if (values.Length > 1)
				{
					ret = values[values.Length - 1];

					if (mergeValuesAsInClause)
					{
						string inclause = "";
						// Example: ["<ALL>", "A", "B"] joins to "<ALL>|A|B", the placeholder is
						// stripped to give "A|B", and the result is "<<A,B". A leading "<<" on any
						// element, as in ["<<X", "Y"], is removed first, giving "<<X,Y".
						for (int i = 0; i < values.Length; i++)
						{
							string value = values[i];
							// A null entry is kept as the literal text "<null>" so it still takes
							// a position in the list.
							if (value == null) { value = "<null>"; }
							if (value.StartsWith("<<")) { value = galrarix.Library.Strings.ReplaceFirst(value, "<<", ""); } //9/23/11:This fixes inclause param with many items remove the first "<<<"
							if (inclause.Length > 0) { inclause = inclause + "|" + value; }
							else { inclause = inclause + value; }
						}

						//3/11/08
						if (inclause.Replace("<ALL>|", "").Length > 0)
						{
							inclause = inclause.Replace("<ALL>|", "");//remove placeholder
							if (inclause.StartsWith("|")) { inclause = galrarix.Library.Strings.ReplaceFirst(inclause, "|", ""); }
						}

						//4/4/13
						//Note: Values that come in this way contain a | seperater instead of comma because as list sizes
						//get large they will truncate the http arg on the url.  Flip the seperator when we deliver it.
						if (!inclause.Contains(",")) { inclause = inclause.Replace("|", ","); }
						ret = "<<" + inclause;
					}
				}
				else { ret = values[0]; }

				// A key missing from pc falls back to the query string. The try covers calls made
				// without a current web context.
				if (ret == null)
				{
					try { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[name]; } catch { }//2/29/08
					if (ret == null) { return defaultValue; }//2/21/08
				}

				// "<br />" becomes a newline only when the caller's default itself contains a
				// newline, which the caller uses as the sign of a multi-line field.
				if (ret != null && ret.Length > 0 && ret.Contains("<br />") && defaultValue.Contains("\n")) { ret = ret.Replace("<br />", "\n"); }

				if (ret == null) { return defaultValue; }
				if (ret.Length > 0)
				{
					// Unlike the query-only branch, "_SL..." values are not exempt here.
					if (ret.StartsWith("_"))
					{
						if (ret.StartsWith("_redirect_"))
						{
							string rn = ret.Replace("_redirect_", "").Trim();
							if (rn.Length > 0)
							{
								// The redirect lookup is wrapped in a try so that a missing
								// context leaves the original value in place.
								try { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[rn]; }
								catch { }
								if (ret == null) { return defaultValue; }
							}
						}
						if (ret.StartsWith("_Expression(")) return "ERROR: Access denied to filter expressions";
						if (ret.Length > 9)
						{
							if (ret.Contains("_@x"))
							{
								try
								{
									ret = galrarix.Library.Data.DecryptPrivate_xAll(ret, App.processID);
									return ret;
								}
								catch { }//5/6/11
							}
						}
					}

					//4/9/02 galrarix.Platform only encrypts strings that begin with "_"
					if (ret.Contains("{_Dict")) return ret;
					if (ret.Contains("{") && ret.Contains("}"))
					{
						if (ret.Contains("{_") || ret.Contains("{="))
							return "ERROR: Access denied to state values";
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Reports whether any key contains name as a case-sensitive substring, so "flt" matches
		/// "fltMediaType". Any exception, such as a missing web context, yields false.
		/// </summary>
		public static bool UrlParamPartPresent(string name, NameValueCollection pc)
		{
			try
			{
				if (pc == null)
				{
					if (WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.AllKeys == null) { return false; }

					foreach (string key in WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.AllKeys)
					{
						if (key.Contains(name)) { return true; }
					}
					return false;
				}
				else
				{
					if (pc.AllKeys == null) { return false; }
					foreach (string key in pc.AllKeys)
					{
						if (key.Contains(name)) { return true; }
					}
					return false;
				}
			}
			catch { return false; }
		}

		/// <summary>
		/// Query-string lookup that optionally keeps the text after the last comma: "x,y" becomes
		/// "y". The trim is skipped when the result equals defaultValue or starts with "&lt;&lt;",
		/// so defaults and merged in-clause lists stay whole.
		/// </summary>
		public static string UrlParamValueGet(string name, string defaultValue, bool useLastValue)
		{
			string ret = Library.UrlParamValueGet(name, defaultValue);
			if (useLastValue)
			{
				if (ret.Contains(","))
				{
					if (defaultValue == null || !ret.Equals(defaultValue))
					{
						if (!ret.StartsWith("<<"))
						{
							ret = galrarix.Library.Strings.MidZ(ret, ret.LastIndexOf(",") + 1, ret.Length);
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Replaces any existing values of name in the live query-parameter collection, so every
		/// later UrlParamValueGet call that reads the query string sees the new value.
		/// </summary>
		public static void UrlParamAdd(string name, string value)
		{
			System.Collections.Specialized.NameValueCollection pc = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters;
			if (pc == null) { return; }

			try { pc.Remove(name); }
			catch { }
			pc.Add(name, value);
		}

		/// <summary>
		/// Query-string-only version of the value chain: redirect, expression refusal, "_@x"
		/// handling and the brace check. Unlike the null-pc branch of UrlParamValueGet2, "_SL..."
		/// values are not exempt. An empty name returns the first key's name.
		/// </summary>
		public static string UrlParamValueGet(string name, string defaultValue = "")
		{
			string ret = "";
			if (name.Length == 0) { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.AllKeys[0].ToString(); }
			else { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[name]; }

			if (ret == null)
			{
				return defaultValue;
			}

			if (ret.Length > 0)
			{
				if (ret.StartsWith("_"))
				{
					if (ret.StartsWith("_redirect_"))
					{
						string rn = ret.Replace("_redirect_", "").Trim();
						if (rn.Length > 0)
						{
							if (rn.Length == 0) { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.AllKeys[0].ToString(); }
							else { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[rn]; }
							if (ret == null) { return defaultValue; }
						}
					}

					if (ret.StartsWith("_Expression(")) { return "ERROR: Access denied to filter expressions"; }
					if (ret.Length > 9)
					{
						if (ret.Contains("_@x"))
						{
							try
							{
								ret = galrarix.Library.Data.DecryptPrivate_xAll(ret, App.processID);
								return ret;
							}
							catch { }//5/6/11
						}
					}
				}

				//4/9/02 galrarix.Platform only encrypts strings that begin with "_"
				if (ret.Contains("{") && ret.Contains("}"))
				{
					if (ret.Contains("{=") || ret.Contains("{_")) return "ERROR: Access denied to state values";
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns a url parameter value passed to the service
		/// Note: this is different from other UrlParamValueGet functions in that multiple value avaluations do not apply
		/// </summary>
		/// <returns></returns>
		public static string UrlParamWritebackValueGet(string name, NameValueCollection pc, string defaultValue)
		{
			// Returns the raw value, using the last one when several exist, with no redirect,
			// decryption or brace checks. This lets writeback data keep braces and leading
			// underscores that the other getters would reject. The fallback order is the
			// collection, then the query string, then defaultValue.
			string ret = "";
			if (pc == null)
			{
				ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[name];
				if (ret == null) { return defaultValue; }//2/21/08
				return ret;
			}

			string[] values = pc.GetValues(name);
			if (values == null) { ret = null; }
			else if (values.Length > 1) { ret = values[values.Length - 1]; }
			else { ret = values[0]; }

			if (ret == null)
			{
				try { ret = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters[name]; } catch { }//2/29/08
				if (ret == null) { return defaultValue; }//2/21/08
			}

			return ret;
		}

		/// <summary>
		/// Renames url parameter (does not add or remove, just changes the name of the parameter).
		/// </summary>
		/// <param name="url"></param>
		/// <param name="parmName"></param>
		/// <param name="parmNewName"></param>
		public static string UrlParamRename(string url, string parmName, string parmNewName)
		{
			// This is plain text replacement of "?name=" and "&name=", so it renames every
			// occurrence, leaves the values untouched and is case-sensitive. "u?x=1&x=2" becomes
			// "u?y=1&y=2".
			return url.Replace("?" + parmName + "=", "?" + parmNewName + "=").Replace("&" + parmName + "=", "&" + parmNewName + "=");
		}


		//10/11/11
		//Does a set resulting in an update to an existing param name.  This also be because it is not prsent
		//to begin with.
		public static void UrlParamUpdate(ref NameValueCollection pc, string name, string newValue)
		{
			// Set replaces all existing values or adds the key when it is absent. Add runs only if
			// Set throws.
			if (pc == null) { return; }
			try
			{
				pc.Set(name, newValue);
			}
			catch
			{
				pc.Add(name, newValue);
			}
		}

		public static void UrlParamAdd(ref NameValueCollection pc, string name, string value)
		{
			// Removes every existing value first, so the key ends up with exactly one value.
			if (pc == null) { return; }

			try { pc.Remove(name); }
			catch { }
			pc.Add(name, value);
		}
		public static void UrlParamRemove(ref NameValueCollection pc, string name)
		{
			if (pc == null) { return; }
			try { pc.Remove(name); }
			catch { }
		}

		public static void UrlParamRemovePrefix(ref NameValueCollection pc, string name)
		{
			if (pc == null) { return; }
			try 
			{ 
				// The loop runs from the last index down so that removals do not shift entries not
				// yet visited. The match is case-sensitive. A null key throws, and the catch ends
				// the scan without undoing earlier removals.
				for (int i = (pc.Count - 1); i >= 0; i--) 
				{
					if (pc.GetKey(i).StartsWith(name))
					{
						pc.Remove(pc.GetKey(i)); 
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Removes every occurrence of parmName from a URL string. The quick test is a substring
		/// match anywhere in the URL, so a name that appears only inside a value still goes through
		/// the loop. Each pass removes at most one "&amp;name=" block and one "?name=" block. The
		/// loop stops after a pass that removes nothing, or after 99 passes.
		/// </summary>
		public static string UrlParamRemove(string url, string parmName)
		{
			if (!url.Contains(parmName)) { return url; } //If param does not exist, return immediately
			string ret = url;
			string value = "";
			string block = "";

			for (int i = 1; i < 100; i++) //Safety because we clear each param we rebase and loop again
			{
				bool firstOccurence = true;
				if (ret.Contains("&" + parmName + "=")) //Any param except the first one
				{
					// If FindBlock returns a block bounded by the next "&", such as "&b=2&",
					// replacing it with "&" keeps the remaining parameters joined: "p?a=1&b=2&c=3"
					// becomes "p?a=1&c=3".
					if (galrarix.Library.Strings.FindBlock(true, "&" + parmName + "=", "&", ref ret, out block, out value))
					{
						ret = ret.Replace(block, "&");
						firstOccurence = false;
					}
					else if (ret.Contains("&" + parmName + "="))
					{
						// With no closing "&", the parameter is taken to be last, and everything
						// from the match to the end is cut, up to 10000 characters.
						int iStart = ret.IndexOf("&" + parmName + "=");
						block = galrarix.Library.Strings.MidZ(ret, iStart, 10000);
						ret = ret.Replace(block, "");
						firstOccurence = false;
					}
				}

				if (ret.Contains("?" + parmName + "=")) //First param
				{
					if (galrarix.Library.Strings.FindBlock(true, "?" + parmName + "=", "&", ref ret, out block, out value))
					{
						ret = ret.Replace(block, "?");
						firstOccurence = false;
					}
					else if (ret.Contains("?" + parmName + "="))
					{
						int iStart = ret.IndexOf("?" + parmName + "=");
						block = galrarix.Library.Strings.MidZ(ret, iStart, 10000);
						ret = ret.Replace(block, "");
						firstOccurence = false;
					}
				}
				// The flag is still true only when nothing was removed in this pass, which ends
				// the loop.
				if (firstOccurence) { break; }
			}

			return ret;
		}

		public static string UrlBaseAddressGet()
		{
			// Builds the public base URL from the request URI. A configured addressBaseURL
			// replaces a "localhost" or machine-name host, and only the first form found is
			// replaced. Then App.instance.webChannelProxy, if set, replaces the scheme and host
			// entirely.
			string url = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.AbsoluteUri;

			//8/2/27 Trim possible IP address and use intended regitered hostname instead
			string addressBaseURL = galrarix.Client.Settings.EnvironmentService.serviceItem.addressBaseURL.Trim();
			if (addressBaseURL.Length > 0)
			{
				string machineName = System.Environment.MachineName.ToLower();

				if (url.Contains("//localhost/"))
				{
					url = url.Replace("//localhost/", "//" + addressBaseURL + "/");
				}
				else if (url.Contains("//localhost:"))
				{
					url = url.Replace("//localhost:", "//" + addressBaseURL + ":");
				}
				else if (url.ToLower().Contains("//" + machineName + "/"))
				{
					// The machine name is matched case-insensitively, but only its all-lower and
					// all-upper spellings are actually replaced.
					url = url.Replace("//" + machineName + "/", "//" + addressBaseURL + "/");
					url = url.Replace("//" + machineName.ToUpper() + "/", "//" + addressBaseURL + "/");
				}
				else if (url.ToLower().Contains("//" + machineName + ":"))
				{
					url = url.Replace("//" + machineName + ":", "//" + addressBaseURL + ":");
					url = url.Replace("//" + machineName.ToUpper() + ":", "//" + addressBaseURL + ":");
				}
			}

			//7/25/08:Was in action v5
			if (App.instance.webChannelProxy.Length > 0)
			{
				string s = galrarix.Library.Strings.MidZ(url, 0, url.IndexOf("/", 9));
				return url.Replace(s, App.instance.webChannelProxy);
			}

			return url;
		}

		//5/17/08
		//7/1/08:The the URL is '/Rest.asmx/.../' then we need set path in order to support 
		//       proper relative path of style sheets
		public static string UrlRootGet()
		{
			string v = Library.RedirectBaseURL(Library.UrlBaseAddressGet(), "", "", true);//7/1/08:Get the base URL

			int i = v.IndexOf("Rest/");
			if (i > 0)
			{
				v = galrarix.Library.Strings.MidZ(v, 0, i + "Rest/".Length);
				return v; //Return immediately so we can have non-lowers
			}

			i = v.ToLower().IndexOf("rest/");
			if (i > 0)
			{
				v = galrarix.Library.Strings.MidZ(v, 0, i + "rest/".Length);
			}

			return v;
		}

		public static string UrlRootStartOfParamsGet()
		{
			string url = Library.RedirectBaseURL(Library.UrlBaseAddressGet(), "", "", true);//7/1/08:Get the base URL
			int si1 = url.IndexOf("?");
			int si2 = url.IndexOf("&");
			if (si1 <= 0 && si2 <= 0)
			{
				if (url.EndsWith("/")) { url = url + "?"; }
				return url;
			}

			int si = si1;
			if (si1 <= 0) { si = si2; }
			if (si2 > 0 && si2 < si) { si = si2; }

			url = galrarix.Library.Strings.MidZ(url, 0, si) + "?";

			return url;
		}

		/// <summary>
		/// Get broad Agent type
		/// </summary>
		/// <param name="rawAgentBuf"></param>
		/// <returns></returns>
		public static string AgentGet(string rawAgentBuf)
		{
			//10/1/12
			if (rawAgentBuf == null) { return "edge"; }

			//7/18/12   
			if (rawAgentBuf.Contains("Edge/")) { return "edge"; }
			// The tests run in order and the first hit wins, so a string containing several tokens
			// gets the earliest one. A null agent has already returned "edge".
			if (rawAgentBuf.Contains("rv:1")) { return "ie11"; } //Special really needs to be before the next one -In other words IE 11.0
			if (rawAgentBuf.Contains("MSIE")) { return "ie"; }
			if (rawAgentBuf.Contains("Chrome/")) { return "chrome"; }
			if (rawAgentBuf.Contains("Firefox/")) { return "firefox"; }

			// The device tests are case-insensitive and are reached only when none of the browser
			// tokens above are present. An agent matching nothing returns "".
			if (rawAgentBuf.ToLower().Contains("android")) { return "android"; }//2/20/13
			if (rawAgentBuf.ToLower().Contains("ipad")) { return "ipad"; }
			if (rawAgentBuf.ToLower().Contains("iphone")) { return "iphone"; }
			if (rawAgentBuf.ToLower().Contains("touch")) { return "touch"; }

			return "";
		}

		//10/29/2014
		public static void ResourceRedirect(ref string html)
		{

			if (html.Contains("/*_"))
			{
				if (html.Contains("/*_areaChart*/")) { html = html.Replace("/*_areaChart*/", ""); }  //chart type
				if (html.Contains("/*_motionChart*/")) { html = html.Replace("/*_motionChart*/", ""); }  //chart type
				if (html.Contains("/*_timelineChart*/")) { html = html.Replace("/*_timelineChart*/", ""); }  //chart type
				if (html.Contains("/*_foreColor*/")) { html = html.Replace("/*_foreColor*/", ""); }  //pagehtml option
				if (html.Contains("/*_removePadding*/")) { html = html.Replace("/*_removePadding*/", ""); }  //pagehtml option
			}

			if (html.Contains("URL}"))
			{
				// The root-URL placeholders are filled from UrlRootGet, so this step needs a
				// current web operation context.
				if (html.Contains("{_rootURL}")) { html = html.Replace("{_rootURL}", UrlRootGet()); }//2/13/13:Rest 
				if (html.Contains("{_System.Rest.URL}")) { html = html.Replace("{_System.Rest.URL}", UrlRootGet()); }//2/13/13:Rest 
			}
		}

		/// <summary>
		/// Forces html encoding on demand
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="doHtmlEncode"></param>
		/// <returns></returns>
		public static string EncHtml(string buffer, bool doHtmlEncode)
		{
			// Returns buffer unchanged when the flag is off.
			if (!doHtmlEncode) { return buffer; }
			return EncHtml(buffer);
		}

		/// <summary>
		/// Since name/value pairs put this tag as URL param values, we want all fills ('{' and '}' ) 
		/// to remain the same, but the filter values to be encoded - this is 
		/// the comma seperated list - easy just encode them and assume all the commas
		/// are part of the value
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		public static string EncHtml(string buffer)
		{
			// buffer must be non-null. Text containing both "<" and ">" is kept as markup if it
			// has "/>", "src=" or "href=", or if, after GroomWhiteSpace, it starts with "<", ends
			// with ">" and contains "/", as "<b>x</b>" does. Everything else, such as "a < b > c",
			// goes through HtmlEncode.
			if (buffer.Length == 0) { return buffer; }

			//2/11:Any string with both "<" and ">" we want the html preserved
			if (buffer.Contains("<") && buffer.Contains(">"))
			{
				if (buffer.Contains("/>") || buffer.Contains("src=") || buffer.Contains("href="))
				{
					return buffer;
				}

				//12/19/11:May be a data tag, return it at the element value - only do this if there if 
				//         no spaces between the endpoints such as <wbr> or <EntityValue> but not <b > hello</b>
				string S = galrarix.Library.Strings.GroomWhiteSpace(buffer);
				if ((S.StartsWith("<") && S.EndsWith(">") && S.Contains("/")))
				{
					return buffer;
				}
			}

			return galrarix.Library.Strings.HtmlEncode(buffer);
		}

		/// <summary>
		/// Encodes on demand using substituion to delay encoding to the last possible moment, allow
		/// the substitutions to remain intact.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="tagKey"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string EncHtmlSub(string buffer, string tagKey, string value)
		{
			// Every occurrence of tagKey is replaced with the encoded value, so encoding happens
			// only at substitution time.
			return buffer.Replace(tagKey, EncHtml(value));
		}

		public static string EncRedirectUrl(string redirectURL)
		{
			// The URL's UTF-8 bytes are compressed by Zip.CompressMemory, Base64-encoded and then
			// URL-encoded, because Base64 output can contain "+", "/" and "=". A reader must undo
			// these steps in reverse order.
			return galrarix.Library.Strings.UrlEncode(System.Convert.ToBase64String(galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(redirectURL)))); //12/30/09
		}

		/// <summary>
		/// Since URLs are involved we want to keep them intact, so not commas (since we are either passing a comma delimited
		/// list as an arg or getting one back from the server as a client tag) so going comma by comma is not really prudent.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string EncUrl(string value)
		{
			// Null and empty input both give "". A "'" left by UrlEncode is turned into "%27".
			if (value == null) { return ""; }
			string s = value.ToString();

			if (s.Length == 0) return "";

			s = galrarix.Library.Strings.UrlEncode(s);

			//8/16/11
			if (s.Contains("'"))
			{
				//apos is not valid xml so ok to replace
				s = s.Replace("'", "%27");
			}

			return s;
		}

		public static string EncJS(string buffer)
		{
			// Empty input returns ""; null input throws. Otherwise the value is passed to
			// JavaScriptEncode with its flag set to true.
			if (buffer.Length == 0) { return ""; }

			return galrarix.Library.Strings.JavaScriptEncode(buffer, true);
		}
	}
}
