/*
 * Helpers on the shared Library class for web channel report requests: a gate that decides whether
 * a request may open an index page, token resolution for report titles, descriptions and download
 * file names, colour filling of an HTML table template, and building the filter list from posted
 * values. Each method reads and changes the RestQueryDetails (qdt) it is given rather than
 * returning new objects, so callers see the updated publish item, filters and lookup index on qdt.
 * TitlesResolve runs TitlePublisherMetaResolve on each string before passing it to
 * Resolver.UserTitleResolved, so Publisher and Data tokens are gone before the general resolver
 * sees the text.
 */
using System;
using System.ServiceModel.Web;
using System.Security.Cryptography;
using System.Web;
using System.Web.Caching;
using Microsoft.Win32;

using dbg = System.Diagnostics;
using SD = System.Drawing;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Publish;
using galrarix.Query.Library;
using galrarix.Types;
using galrarix.Schema;
using System.Runtime.InteropServices.ComTypes;

//Some commonly used methods, may be replacements of methods in the md.Factory project eventually

namespace galrarix.Service.Contract
{
	public partial class Library
	{

		/// <summary>
		/// Returns true when the request must be refused, with errDesc set to the message to show;
		/// false means allowed. The checks run in order: exempt query codes, then the global
		/// App.webSecurityLevel, then Publisher/Writeback pages for non-admins, then the user's own
		/// web channel runtime setting.
		/// </summary>
		public static bool WebChannelMainIndexPermissionsDenied(Core core, RestQueryDetails qdt, out string errDesc)
		{
			// Starts empty so an allowed request always leaves errDesc as "".
			errDesc = "";
            try
            {
				// These system query codes skip every check below, including the per-user one,
				// whatever the security level.
				if (qdt.queryCode.StartsWith("_SLSYS.Annotations", StringComparison.OrdinalIgnoreCase) || 
					qdt.queryCode.Equals("_SLSYS.ExpressionHelpQb", StringComparison.OrdinalIgnoreCase) || 
					qdt.queryCode.StartsWith("_SLSYS.PowerBi", StringComparison.OrdinalIgnoreCase) || 
					qdt.queryCode.StartsWith("_SLSYS.FormDesigner", StringComparison.OrdinalIgnoreCase))
                {
					return false;
                }

				// At level -1 or below, the two dash page list codes also bypass the level checks,
				// though they still reach the per-user check at the end.
				if (App.webSecurityLevel <= -1 && (qdt.queryCode.Equals("_SLSYS.DashPageList", StringComparison.OrdinalIgnoreCase) || qdt.queryCode.Equals("_dashPageList", StringComparison.OrdinalIgnoreCase)))
				{
					// allow this request
				}
				else
				{
					// The plain dashpagelist and dashlist codes are exempt from the level lock at
					// every level.
					if (!qdt.queryCode.Equals("dashpagelist", StringComparison.OrdinalIgnoreCase) && !qdt.queryCode.Equals("dashlist", StringComparison.OrdinalIgnoreCase))
					{
						if (App.webSecurityLevel >= 2)
						{
							// At level 2 only signed-in admins pass; a request with no session
							// item is refused even if its code would pass later checks.
							if (App.webSecurityLevel == 2)
							{
								if (qdt.security.sessionItem != null)
								{
									if (!qdt.security.sessionItem.isAdmin)
									{
										errDesc = qdt.queryCode + ": This page has been locked down in Client Setup / Services / Web Channel / Security Level (Requires admin account)";
										return true;
									}
								}
								else
								{
									errDesc = qdt.queryCode + ": This page has been locked down in Client Setup / Services / Web Channel / Security Level";
									return true;
								}
							}


							// Level 3 and above refuse every code that reached this point, admins
							// included.
							if (App.webSecurityLevel >= 3)
							{
								errDesc = qdt.queryCode + ": This page has been locked down in Client Setup / Services / Web Channel / Security Level";
								return true;
							}
						}
					}
				}

				// The remaining checks apply only to a session that is not an admin, so admins and
				// requests with no session item fall through to the final false.
				if (qdt.security.sessionItem != null)
				{
					if (!qdt.security.sessionItem.isAdmin)
					{
						if (App.webSecurityLevel >= 2)
						{
							// Publisher and Writeback pages are refused to non-admins from level 2
							// up, matched by prefix ignoring case.
							if (qdt.queryCode.StartsWith("_SLSYS.Publisher", StringComparison.OrdinalIgnoreCase) || qdt.queryCode.StartsWith("_SLSYS.Writeback", StringComparison.OrdinalIgnoreCase))
							{
								errDesc = qdt.queryCode + ": This page has been locked down in Client Setup / Services / Web Channel / Security Level (Will require admin level account to access)";
								return true;
							}
						}
						Server.UserSession.Item tmpSession;
						if (qdt.security.userDetails != null)
						{
							// The user's settings come from the server session store by session
							// ID; if the ID is not found, no per-user check runs and the request
							// is allowed.
							if(core.server.userSession.FindID(qdt.security.userDetails.userSessionID, out tmpSession))
							{
								// Fixed ID that marks the web channel runtime setting entry among
								// the user's product settings.
								Guid permWebCat = new Guid("{C41C74FB-7CC7-43D4-AB3E-E736B381156B}"); //SecWebChannelCategoryFold
								foreach (Server.ProductSettings.Item tmpRunSetting in tmpSession.user.productSettings.runtime.items)
								{
									// Only the first entry with this ID is examined, because of
									// the break after it.
									if (tmpRunSetting.productID.Equals(permWebCat))//RUNSET: Web Channel RunTime Settings
									{
										bool SecWebChannelIndex = false;
										// A setting whose access is not granted refuses the
										// request outright, without reading its properties.
										if (!tmpRunSetting.accessGranted)
										{
											SecWebChannelIndex = true;
										}
										else
										{
											foreach (Schema.Property.Item tmpProperty in tmpRunSetting.property.items)
											{
												// The property holds a permission flag: a true value
												// allows, so it is negated into the denied flag. If
												// the property is absent the flag stays false and
												// the request is allowed.
												if (tmpProperty.code.Equals("SecWebChannelIndex")) //PERM:WebChannelIndexDenied
												{
													SecWebChannelIndex = (!Data.ValBool(tmpProperty.value));
													break;
												}
											}
										}
										if(SecWebChannelIndex)
										{
											errDesc = "Your Account does not have access to the report '" + qdt.queryCode + "' or any of the related Index pages";
											return true;
										}
										break;
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				// Any exception in the checks, such as a null member of qdt, fails closed: the
				// request is refused with a generic message.
				errDesc = "Access to this page could not be verified";
				return true;
			}
			return false;
		}

		//BuildFileName Pt2. This method will normally only be used when Resolve Titles is enabled

		public static string TitlePublisherMetaResolve(Core core, RestQueryDetails qdt, string buffer)
        {
			//Unmatchable in other methods are the Publisher tokens

			// These may be written to the file name used by browser apps downloading stuff eg "{*Publisher.Report.Title}.csv" to name the CSV file
			if (buffer.Contains("{*"))
			{

				// Every token below, Menu.Title included, is replaced only when the buffer holds
				// some "{*Publisher.Report" text. For example
				// "{*Publisher.Report.Code}_{*Publisher.Menu.Title}.csv" has both resolved, while
				// a buffer holding only the Menu.Title token keeps it.
				if (buffer.Contains("{*Publisher.Report"))
				{
					buffer = buffer.Replace("{*Publisher.Report.UniqueCode}", qdt.publishItem.codeUnique);

					buffer = buffer.Replace("{*Publisher.Report.Code}", qdt.publishItem.code);

					//Useful for {*Publisher.Report.Group} into report titles or file names to break out by groups in downloads etc
					buffer = buffer.Replace("{*Publisher.Report.Group}", qdt.publishItem.group);

					//Considered Menu title but is written to private captions etc
					buffer = buffer.Replace("{*Publisher.Menu.Title}", qdt.publishItem.title);

					buffer = buffer.Replace("{*Publisher.Report.Title}", qdt.publishItem.titleReport);

					buffer = buffer.Replace("{*Publisher.Report.Link}", qdt.publishItem.link);

					buffer = buffer.Replace("{*Publisher.Report.UrlParameters}", qdt.publishItem.urlParameters);

					buffer = buffer.Replace("{*Publisher.Report.Description}", qdt.publishItem.description);

					buffer = buffer.Replace("{*Publisher.Report.Author}", qdt.publishItem.author);

					buffer = buffer.Replace("{*Publisher.Report.History}", qdt.publishItem.history);

					// The version is written with ToString(false), and its last modified time with
					// the default ToString format.
					buffer = buffer.Replace("{*Publisher.Report.Version}", qdt.publishItem.version.ToString(false));

					buffer = buffer.Replace("{*Publisher.Report.Modified.Date}", qdt.publishItem.version.lastModified.ToString());

					buffer = buffer.Replace("{*Publisher.Report.Category}", qdt.publishItem.metaCat);

					buffer = buffer.Replace("{*Publisher.Report.Reference}", qdt.publishItem.metaRef);

					buffer = buffer.Replace("{*Publisher.Report.Other}", qdt.publishItem.metaOther);

					buffer = buffer.Replace("{*Publisher.Report.Email}", qdt.publishItem.email);
				}

				// Data tokens go to CustomHTMLDataTags, which rewrites buffer through ref; its
				// debug output is discarded here.
				if (buffer.Contains("{*Data."))
                {
					CustomHTMLDataTags(core, qdt, ref buffer, out string debugLog1);
				}
			}

			// A buffer without "{*" comes back unchanged.
			return buffer;
		}

		//BuildTitles: "Just StringReplace whatever needed based on found codes in title, may not contain { because getting wrong || Code may be empty"
		//Seems a shame to have to duplicate code in this, but it is necessary... but then it has heaps more resolving to do
		public static void TitlesResolve(Core core, RestQueryDetails qdt)
		{
			// An empty report title takes the menu title before any resolving, so both then
			// resolve from the same text.
			if (qdt.publishItem.titleReport.Length == 0)
			{
				qdt.publishItem.titleReport = qdt.publishItem.title;
			}

			// Resolving, and the marker cleanup further down, happen only when at least one of the
			// four strings holds a "{"; otherwise all of them stay as stored.
			if (qdt.publishItem.title.Contains("{") || qdt.publishItem.description.Contains("{") || qdt.publishItem.titleReport.Contains("{") || qdt.publishItem.fileNameDefault.Contains("{"))
			{
				// With no user details the resolver gets Guid.Empty as the session ID.
				Guid sid = Guid.Empty;
				if (qdt.security.userDetails != null)
				{
					sid = qdt.security.userDetails.userSessionID;
				}

				//Must use Resolver method for this, hopefully none of them are too time consuming
				Resolver titleResolver = new Resolver();
				// Publisher and Data tokens are replaced first, then the result goes through the
				// general resolver with the report's query item.
				qdt.publishItem.title = titleResolver.UserTitleResolved(sid, core, TitlePublisherMetaResolve(core, qdt, qdt.publishItem.title), qdt.publishItem.queryItem);
				qdt.publishItem.titleReport = titleResolver.UserTitleResolved(sid, core, TitlePublisherMetaResolve(core, qdt, qdt.publishItem.titleReport), qdt.publishItem.queryItem);
				// Empty descriptions and file names skip the resolver calls.
				if (qdt.publishItem.description.Length > 0)
				{
					qdt.publishItem.description = titleResolver.UserTitleResolved(sid, core, TitlePublisherMetaResolve(core, qdt, qdt.publishItem.description), qdt.publishItem.queryItem);
				}

				if (qdt.publishItem.fileNameDefault.Length > 0)
				{
					qdt.publishItem.fileNameDefault = titleResolver.UserTitleResolved(sid, core, TitlePublisherMetaResolve(core, qdt, qdt.publishItem.fileNameDefault), qdt.publishItem.queryItem);

					// A file name starting with "/" or "http", or holding a Url.Root token, is
					// treated as a link and keeps its slashes and colons.
					if (qdt.publishItem.fileNameDefault.StartsWith("/") || qdt.publishItem.fileNameDefault.StartsWith("http") || qdt.publishItem.fileNameDefault.Contains("Url.Root}"))
					{
						if (qdt.publishItem.fileNameDefault.Contains("Url.Root}"))
						{
							// Both the "{*" and "!*" forms of the Url.Root token take the same
							// root. If the root ends in "/", "{*Url.Root}/x.csv" first becomes
							// root + "/x.csv", and the next replace turns the double slash back
							// into one.
							qdt.publishItem.fileNameDefault = qdt.publishItem.fileNameDefault.Replace("{*Url.Root}", UrlRootGet());
							qdt.publishItem.fileNameDefault = qdt.publishItem.fileNameDefault.Replace("!*Url.Root}", UrlRootGet());
							qdt.publishItem.fileNameDefault = qdt.publishItem.fileNameDefault.Replace(UrlRootGet() + "/", UrlRootGet());
						}
					}
					else
					{
						//it is a file name, replace any filename illegal / \ : * ? | chars with _ underscore
						qdt.publishItem.fileNameDefault = qdt.publishItem.fileNameDefault.Replace("/", "_").Replace("\\", "_").Replace(":", "_").Replace("*", "_").Replace("?", "_").Replace("|", "_");
					}
				}

				//Any caption resolved with an ending / middle " [Low risk]" for custom caption ends with no set value should be cleared to "" nothing text
				//Also "_ampnbsp_[_cln" is represented by a " " single space
				if (qdt.publishItem.title.Contains("_"))
				{
					// Two markers are removed and one becomes a single space. The file name is not
					// part of this cleanup.
					qdt.publishItem.title = qdt.publishItem.title.Replace("_[(b)]_", "").Replace("_[+b)]_", "").Replace("_[_ampnbsp_[_cln", " ");
				}
				if (qdt.publishItem.titleReport.Contains("_"))
				{
					qdt.publishItem.titleReport = qdt.publishItem.titleReport.Replace("_[(b)]_", "").Replace("_[+b)]_", "").Replace("_[_ampnbsp_[_cln", " ");
				}
				if (qdt.publishItem.description.Contains("_"))
				{
					qdt.publishItem.description = qdt.publishItem.description.Replace("_[(b)]_", "").Replace("_[+b)]_", "").Replace("_[_ampnbsp_[_cln", " ");
				}
			}
		}

		//Define colours for everything in tableHtmlTemplate
		public static void TableColoursSet(RestQueryDetails qdt, ref string tableHtmlTemplate, bool gridMode, bool tableBasic)
		{
			//First start with table reset defaults
			tableHtmlTemplate = tableHtmlTemplate.Replace("{_alternatingRow}", qdt.publishItem.table.alternatingRow.ToString());
			string backCol = "#F0F0F0";
			string foreCol = "#000000";
			string rowSytleApply = "true";
			// The row colours come from the table's first style name.
			Library.ColoursGet(qdt, qdt.publishItem.table.style.ToString(), out backCol, out foreCol);
			// With the Default style and alternatingRow of 1, the template's row style flag is set
			// to "false".
			if (qdt.publishItem.table.style == galrarix.Query.Publish.ReportStyle.Default && qdt.publishItem.table.alternatingRow == 1)
			{
				rowSytleApply = "false";
			}

			//grey-solid7
			if (qdt.publishItem.table.headerRowBackcolor == Color.Grey && qdt.baseURL.Contains("&style=") && qdt.baseURL.Contains("grey") && qdt.baseURL.Contains("-solid7"))
			{
				backCol = "#707070";
				foreCol = "#FFFFFF";
			}

			if (backCol.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowBackColor*/", "background-color:" + backCol + ";");
				// A row background with no foreground still gets black text.
				if (foreCol.Length == 0)
				{
					foreCol = "#000000";
				}
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowForeColor*/", "color:" + foreCol + ";");
			}
			else
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowBackColor*/", "");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowForeColor*/", "");
			}
			tableHtmlTemplate = tableHtmlTemplate.Replace("{_rowSytleApply}", rowSytleApply);



			string backCol2 = "#FFFFFF";
			string foreCol2 = "#000000";


			// The second style, style2, drives the normal row colours.
			Library.ColoursGet(qdt, qdt.publishItem.table.style2.ToString(), out backCol2, out foreCol2);

			//grey-solid7
			if (qdt.publishItem.table.headerRowBackcolor == Color.Grey && qdt.baseURL.Contains("&style=") && qdt.baseURL.Contains("grey") && qdt.baseURL.Contains("-solid7"))
			{
				backCol2 = "#606060";
				foreCol2 = "#FFFFFF";
			}

			// Default style2 with no alternating rows clears all three normal-row markers,
			// whatever ColoursGet returned.
			if (qdt.publishItem.table.style2 == galrarix.Query.Publish.ReportStyle.Default && qdt.publishItem.table.alternatingRow == 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColor*/", "");
				//Note used for highlight colours when isTable === false
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColorOnly*/", "");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalForeColor*/", "");
			}
			else if (backCol2.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColor*/", "background-color:" + backCol2 + ";");

				//Note used for highlight colours when isTable === false
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColorOnly*/", backCol2);
				if (foreCol2.Length == 0)
				{
					foreCol2 = "#000000";
				}
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalForeColor*/", "color:" + foreCol2 + ";");
            }
			else
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColor*/", "");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalForeColor*/", "");
			}

			// Grid mode reuses the first style's colours for the alternate-row markers.
			if (gridMode)
			{
				ColoursGet(qdt, qdt.publishItem.table.style.ToString(), out string backColGrid, out string foreColGrid);
				if (backColGrid.Length > 0)
				{
					tableHtmlTemplate = tableHtmlTemplate.Replace("/*_altRowBackgroundColor*/", "background-color:" + backColGrid + ";");
					if (foreColGrid.Length == 0)
					{
						foreColGrid = "#000000";
					}
					tableHtmlTemplate = tableHtmlTemplate.Replace("/*_altRowForeColor*/", "color:" + foreColGrid + ";");
				}
				else
				{
					// When the grid background is empty, the foreground marker is still handled by
					// the check that follows.
					tableHtmlTemplate = tableHtmlTemplate.Replace("/*_altRowBackgroundColor*/", "");
				}
				if (foreColGrid.Length > 0)
				{
					tableHtmlTemplate = tableHtmlTemplate.Replace("/*_altRowForeColor*/", "color:" + foreColGrid + ";");
				}
				else
				{
					tableHtmlTemplate = tableHtmlTemplate.Replace("/*_altRowForeColor*/", "");
				}
			}

			string backColBody = "";
			string foreColBody = "";

			// A non-empty overrideBackgroundColor, trimmed, is used instead of the table's own
			// background colour.
			string colorCodeName = qdt.publishItem.table.backcolor.ToString();
			if (qdt.overrideBackgroundColor.Length > 0)
			{
				colorCodeName = qdt.overrideBackgroundColor.Trim();
			}

			ColoursGet(qdt, colorCodeName, out backColBody, out foreColBody);

			// With no body colour the "2" markers are cleared before the shared replace below, so
			// only the plain body marker gets "background-color:transparent;".
			if (backColBody.Length == 0)
			{
				backColBody = "transparent";
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyBackgroundColor2*/", "");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyForeColor2*/", "");
			}

			tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyBackgroundColor*/", "background-color:" + backColBody + ";");
			tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyBackgroundColor2*/", "background-color:" + backColBody + ";");

			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyForeColor*/", "color:" + foreColBody + ";");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyForeColor2*/", "color:" + foreColBody + ";");
			}
			else
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyForeColor*/", "");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_bodyForeColor2*/", "");
			}

			// The same pair of variables is reused for each row type below. A marker is filled
			// only when its colour is non-empty; otherwise it is left in place.
			ColoursGet(qdt, qdt.publishItem.table.totalRowBackcolor.ToString(), out backColBody, out foreColBody);
			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalRowBackgroundColor*/", "background-color:" + backColBody + ";");
			}

			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalRowForeColor*/", "color:" + foreColBody + ";");
			}

			// Colour names containing "Dark", and White, get light top and bottom borders on the
			// total row; all other names clear the border markers.
			if (qdt.publishItem.table.totalRowBackcolor.ToString().Contains("Dark") || qdt.publishItem.table.totalRowBackcolor == Color.White)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalRowLineTopColor*/", "border-top-color:#F6F6F6;");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalRowLineBotColor*/", "border-bottom-color:#F6F6F6;");
			}
			else
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalRowLineTopColor*/", "");
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalRowLineBotColor*/", "");
			}


			// Subtotal levels 1 to 5 each follow the same pattern, using their own colour setting
			// and numbered markers.
			ColoursGet(qdt, qdt.publishItem.table.subTotRowBc1.ToString(), out backColBody, out foreColBody);
			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowBackgroundColor1*/", "background-color:" + backColBody + ";");
			}
			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowForeColor1*/", "color:" + foreColBody + ";");
			}


			ColoursGet(qdt, qdt.publishItem.table.subTotRowBc2.ToString(), out backColBody, out foreColBody);
			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowBackgroundColor2*/", "background-color:" + backColBody + ";");
			}
			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowForeColor2*/", "color:" + foreColBody + ";");
			}

			ColoursGet(qdt, qdt.publishItem.table.subTotRowBc3.ToString(), out backColBody, out foreColBody);
			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowBackgroundColor3*/", "background-color:" + backColBody + ";");
			}
			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowForeColor3*/", "color:" + foreColBody + ";");
			}

			ColoursGet(qdt, qdt.publishItem.table.subTotRowBc4.ToString(), out backColBody, out foreColBody);
			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowBackgroundColor4*/", "background-color:" + backColBody + ";");
			}
			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowForeColor4*/", "color:" + foreColBody + ";");
			}

			ColoursGet(qdt, qdt.publishItem.table.subTotRowBc5.ToString(), out backColBody, out foreColBody);
			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowBackgroundColor5*/", "background-color:" + backColBody + ";");
			}
			if (foreColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_totalSubRowForeColor5*/", "color:" + foreColBody + ";");
			}

			// The header colours are read last, and the header blocks below use the values this
			// call leaves in backColBody and foreColBody.
			ColoursGet(qdt, qdt.publishItem.table.headerRowBackcolor.ToString(), out backColBody, out foreColBody);

			//white-solid7
			if (qdt.publishItem.table.headerRowBackcolor == Color.Grey && qdt.baseURL.Contains("&style="))
			{
				// Because && binds tighter than ||, "tmp2" in the URL alone is enough, while
				// "white" needs "-solid7" as well; in both cases the header colour must be Grey
				// and the URL must contain "&style=".
				if (qdt.baseURL.Contains("white") && qdt.baseURL.Contains("-solid7") || qdt.baseURL.Contains("tmp2"))
				{
					backColBody = "#a0a0a0";
					foreColBody = "#FFFFFF";
				}
			}

			string configBarStyle = "";
			string headerRowStyle = "";

			// A header with no foreground colour defaults to "Black", so every foreground check
			// after this one passes.
			if (foreColBody.Length == 0)
			{
				foreColBody = "Black";
			}

			if (backColBody.Length > 0)
			{
				//LowerBarSelector CSS
				configBarStyle = "background: " + backColBody + @";
color:" + foreColBody + @";
background-image: url();
background-position: 0px 0px;
";
				// This rule block goes in the HeaderRowToneSection marker unless the switch below
				// changes it.
				string headerRowToneSection = @".yui-skin-sam .yui-dt TH
{
" + configBarStyle + @"}
";
				switch (qdt.publishItem.table.headerRowBackcolor)
				{
					case galrarix.Query.Publish.Color.Default:
						{
							// Default header colour writes no extra TH rule.
							headerRowToneSection = "";
						}
						break;
					case galrarix.Query.Publish.Color.White:
					case galrarix.Query.Publish.Color.Grey:
						{
							headerRowStyle = "background-color:" + backColBody + @";
color:" + foreColBody + @";
background-position: 0px 0px;
background-image: url();
";

							headerRowToneSection = @".yui-skin-sam .yui-dt TH
{
" + headerRowStyle + @"}
";

							// For White and Grey the config bar marker is filled here first, so
							// the generic replace after the switch finds no marker left to fill.
							tableHtmlTemplate = tableHtmlTemplate.Replace("/*_configBarStyle*/", headerRowStyle);

						}
						break;
				}
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_configBarStyle*/", configBarStyle);
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*HeaderRowToneSection*/", headerRowToneSection);

			}


			if (backColBody.Length > 0)
			{
				tableHtmlTemplate = tableHtmlTemplate.Replace("/*_headerRowBackColor*/", "background-color:" + backColBody + ";");
			}

			if (foreColBody.Length > 0) {
				// In grid mode the header text colour is written only when there is a header
				// background as well.
				if (gridMode) {
					if (backColBody.Length > 0) {
						tableHtmlTemplate = tableHtmlTemplate.Replace("/*_headerRowForeColor*/", "color:" + foreColBody + ";");
					}
				} else {
						tableHtmlTemplate = tableHtmlTemplate.Replace("/*_headerRowForeColor*/", "color:" + foreColBody + ";");
				}
			}

			// Custom colour entries are separated by "|"; they run only when enabled and
			// non-empty, after every other marker has been filled.
			if (qdt.publishItem.customHtmlColorsEnabled && qdt.publishItem.customHtmlColors.Length > 0)
			{
				//[ci=customvalue]white2[/ci]|[ci=customvalue2]white2[/ci]... these are fundamental node replacements
				//[ci:customvalue]white2[/ci]|[ci:customvalue2]white2[/ci] to allow $. for format preference like Customisable Caption explanation note
				string[] sdat = qdt.publishItem.customHtmlColors.Split(new char[] { '|' });
				if (tableHtmlTemplate.Contains(""))
				{
					for (int i = 0; i < sdat.Length; i++)
					{
						// Each entry is split around its first "=": the text before it is the
						// colour code passed to GetColours, and the text after it, with "]"
						// removed, is the replacement value.
						string customColorCode = Strings.MidZ(sdat[i], 1, sdat[i].IndexOf("=") - 1);
						string customColorValue = Strings.MidZ(sdat[i], sdat[i].IndexOf("=") + 1, 100).Replace("]", "");

						galrarix.Query.Publish.Item.GetColours(customColorCode, out backColBody, out foreColBody);

						if (backColBody.Length > 0 && customColorValue.Length > 0)
						{
							// In basic tables the colour is swapped in inline ":colour;" styles.
							// Otherwise it is swapped in the JavaScript return string literals.
							// Each replace changes every place that colour appears, not only one
							// cell.
							if (tableBasic)
							{
								//Basic html tabular format eg: <td style="background-color:#F0F0F0;color:#000000;">
								tableHtmlTemplate = tableHtmlTemplate.Replace(":" + backColBody + ";", ":" + customColorValue + ";");
							}
							else
							{
								//custom javascript formatXcolor methods eg if (pDat.value == "1") { pcol = "#ff1a1a"; } need " an ; in the text text following
								tableHtmlTemplate = tableHtmlTemplate.Replace("return \"" + backColBody + "\"", "return \"" + customColorValue + "\"");
							}
						}
					}
				}
			}

		}

		//Misc support methods


		//create a list of filters to apply, including lookups used as index page filters when filter index set
		public static bool QueryDetailsFiltersSetGet(Core core, RestQueryDetails qdt, galrarix.Query.Command.Item drillQueryItem)
		{
			// Counts filter positions for lookup matching and for the error message; it rises once
			// per item, skipped ones included, so it always equals i.
			int fltIndex = -1;
			// Holds the current filter name plus step tags, so the error text shows how far
			// processing got.
			String stage = "";
			try
			{
				//build the filters, whether preset or not, and adjust certain filter operators as necessary and perch if lookup
				//must allow even if no characters for &fltVal={} without going back to server
				bool addComma = true;

				// When the base URL asks for merged values, the first value is read again through
				// UrlParamValueGet2 after the normal read.
				bool mergeValues = qdt.baseURL.Contains("&fltMergeValues=1");

				FilterItem flt = null;
				for (int i = 0; i < qdt.publishItem.queryItem.filter.items.Count; i++)
				{
					flt = qdt.publishItem.queryItem.filter.items[i];
					fltIndex++;
					stage = flt.name;

					// Unnamed filters are skipped, except in ipf lookups, where the filter at
					// lookupFilterIndex, or the last filter when that index is -1, takes the
					// lookup code as its name.
					if (flt.name.Length == 0)
					{
						//note this routine also applies the filterIndex to Lookups ipf or PivotDrill lookups
						if (qdt.qmode == RestQueryDetails.QMode.Lookup && qdt.lookupCode.StartsWith("ipf") && (fltIndex == qdt.lookupFilterIndex || (fltIndex == (qdt.publishItem.queryItem.filter.items.Count - 1) && qdt.lookupFilterIndex == -1)))
						{
							flt.name = qdt.lookupCode;
						}
						else
						{
							continue;
						}
					}

					String description = Filter.GetDescription(flt);
					try
					{
						// A failure while resolving an expression description is ignored and the
						// raw description is kept.
						if (description.StartsWith("_Expression("))
						{
							description = Filter.GetDescriptionResolveExpressions(core, qdt.publishItem.queryItem, qdt.security.userDetails.userSessionID, description);
						}
					}
					catch { }
					String sign1 = "";
					String sign2 = "";
					String val1 = "";
					String val2 = "";

					stage += " op: " + flt.op.ToString();

					// Starts from the stored signs and values; posted values below may override
					// val1 and val2.
					Filter.GetDisplayWindowValues(flt, qdt.publishItem.queryItem.mode, out sign1, out sign2, out val1, out val2);

					if (addComma == true)
					{
						addComma = false;
					}
					else
					{
						description = "  " + description;
					}

					// Posted values are looked up as "flt" + name and "flt" + name + "_2"; for
					// example a filter named Region reads fltRegion and fltRegion_2.
					String fldCode = "flt" + flt.name;
					String fld2Code = "flt" + flt.name + "_2";
					//if this is a hidden _Lock query then never on the URL
					if (!flt.name.EndsWith("_Lock") || flt.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Hide) {
						if (qdt.qmode == RestQueryDetails.QMode.Lookup && qdt.lookupCode.StartsWith("ipf")) {
							//because fltType codePaths mainly
							if (flt.name.StartsWith("ipf") || flt.name.Length == 0) {
								fldCode = flt.name;
								fld2Code = flt.name + "_2";
							}
						}
						// A hidden filter is still processed when a value for it was posted.
						if (!UrlParamValueGet(fldCode, qdt.postCollection, "<NOTFOUND>").Equals("<NOTFOUND>")|| flt.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Hide) {
							// Posted values replace stored ones unless the request is a split
							// drill, which needs a drillId, "&splitDr=1" in the URL and a drill
							// query item together.
							if (qdt.drillId.Length <= 0 || !qdt.baseURL.Contains("&splitDr=1") || drillQueryItem == null) {
								//Check whether posted value exists and use it (so LAST VALUE can return from an Index/Browse page)
								val1 = UrlParamValueGet(fldCode, qdt.postCollection, val1);
								// The second value is read only for filters that can take two
								// values.
								if (Filter.SingleValuesOnly(flt, qdt.publishItem.queryItem.mode) == false) {
									val2 = UrlParamValueGet(fld2Code, qdt.postCollection, val2);
								}
								if (mergeValues) {
									val1 = UrlParamValueGet2(fldCode, qdt.postCollection, val1, true);
								}
							}
							stage += " sb";

							//Condition: Subquery active, no value set through overrides
							//If the subquery is active but has provided values... use those instead
							if (flt.attributes.SubQueryActive() && flt.attributes.SubQueryIsForLookup() == false && flt.attributes.SubQueryIsRestrictsLookupValues() == false)
							{
								if (val1.Length > 0 || val2.Length > 0)
								{
									if (!(val1.Equals("<in>") && val2.Trim().Length == 0))
									{
										if (!UrlParamValueGet(fldCode, qdt.postCollection, "<NOTFOUND>").Equals("<NOTFOUND>"))
										{
											flt.attributes.subQuery = null;
										}
									}
								}
							}


							// The access denied text is copied into the second value as well.
							if (val1.Equals("ERROR: Access denied to filter expressions"))
							{
								val2 = val1;
							}

							stage += " adj";
							//Seems if codePath is already defined, the details are not set
							//Try and resolve field details, this is the main reason, it is important for showing the correct operators
							//in the filter window later
							if (flt.details is null && flt.codePath.StartsWith("/") && (flt.codePath.Length - flt.codePath.Replace("/", "").Length) >= 2)
							{
								try
								{
									string fldCodeOnly = Strings.MidZ(flt.codePath, flt.codePath.LastIndexOf("/") + 1, 100);
									string tblCodeOnly = Strings.MidZ(flt.codePath, 0, flt.codePath.LastIndexOf("/"));
									tblCodeOnly = Strings.MidZ(tblCodeOnly, tblCodeOnly.LastIndexOf("/") + 1, 100);
									if(tblCodeOnly.Contains("*"))
									{
										tblCodeOnly = Strings.MidZ(tblCodeOnly, 0, tblCodeOnly.LastIndexOf("*"));
									}
									// Details are set only when the product, table and field are
									// all found; any lookup error is ignored and details stay
									// null.
									if (core.product.FindCode(qdt.publishItem.queryItem.productCode, out Schema.Product.Item fProduct))
									{
										if (fProduct.table.FindCode(tblCodeOnly, out Schema.Table.Item foundTable) && foundTable.field.FindCode(fldCodeOnly, out Schema.Field.Item foundField))
										{
											flt.details = new galrarix.Query.Command.Objects.ItemDetails(foundTable, foundField);
										}
									}
								}
								catch { }
							}

							galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(flt, qdt.publishItem.queryItem.mode, val1, val2);

							//Identify Lookup Index or PivotDrill Index filter details for easier handling of requests
							if (qdt.qmode == RestQueryDetails.QMode.Lookup)
							{
								// -1 means no lookup index yet. The first filter whose post key
								// matches sets it, and break stops processing any filters after
								// it.
								if (qdt.lookupFilterIndex == -1)
								{
									if (qdt.lookupCode.Equals(fldCode) || qdt.lookupCode.Equals(fld2Code))
									{
										qdt.lookupFilterIndex = fltIndex;
										break;
									}
								}

								// With -1 or -2 the codePath, or codePath + "_2", is also
								// compared; a match sets the index and ends the loop the same way.
								if (qdt.lookupFilterIndex == -1 || qdt.lookupFilterIndex == -2)
								{
									//Compare codes, if so then set the filterIndex
									if (qdt.lookupCode.Equals(flt.codePath))
									{
										qdt.lookupFilterIndex = fltIndex;
										break;
									}
									else if (qdt.lookupCode.Equals(flt.codePath + "_2"))
									{
										qdt.lookupFilterIndex = fltIndex;
										break;
									}
								}
							}

						}
						
					}
				}

				//add in the output field if it is not there, for an Index/Browse Page this is needed for showing the requested value in the lookup window
				if (qdt.qmode == RestQueryDetails.QMode.Lookup && qdt.lookupFilterIndex == -2)
				{
					stage = " Lookup";
					foreach (OutputItem opt in qdt.publishItem.queryItem.output.items)
					{
						if (qdt.lookupCode.Equals(opt.codePath))
						{
							FilterItem newFlt = new FilterItem(opt.codePath, FilterOperator.GreaterEqual);
							newFlt.attributes.logic = Logic.And;
							qdt.publishItem.queryItem.filter.Add(newFlt);
							qdt.lookupFilterIndex = qdt.publishItem.queryItem.filter.items.Count - 1;
							break;
						}
						else if (qdt.lookupCode.Equals(opt.codePath + "_2"))
						{
							FilterItem newFlt = new FilterItem(opt.codePath, FilterOperator.GreaterEqual);
							newFlt.attributes.logic = Logic.And;
							qdt.publishItem.queryItem.filter.Add(newFlt);
							qdt.lookupFilterIndex = qdt.publishItem.queryItem.filter.items.Count - 1;
							break;
						}
						else if (qdt.lookupCode.Equals(opt.name))
						{
							FilterItem newFlt = new FilterItem(opt.codePath, FilterOperator.GreaterEqual);
							newFlt.attributes.logic = Logic.And;
							qdt.publishItem.queryItem.filter.Add(newFlt);
							qdt.lookupFilterIndex = qdt.publishItem.queryItem.filter.items.Count - 1;
							break;
						}
						else if (qdt.lookupCode.Equals(opt.name + "_2"))
						{
							FilterItem newFlt = new FilterItem(opt.codePath, FilterOperator.GreaterEqual);
							newFlt.attributes.logic = Logic.And;
							qdt.publishItem.queryItem.filter.Add(newFlt);
							qdt.lookupFilterIndex = qdt.publishItem.queryItem.filter.items.Count - 1;
							break;
						}
					}
				}
				// True means the filters were built; on an exception false is returned with
				// qdt.errorMessage naming the query code, filter index and stage.
				return true;
			}
			catch (Exception ex)
			{
				qdt.errorMessage = "Internal Error in GetQueryDetailsFiltersSet: " + ex.Message + " Query Code=" + qdt.queryCode + " Index:" + fltIndex.ToString() + " Stage: " + stage;
				return false;
			}

		}

	}

}
