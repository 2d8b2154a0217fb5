/*
 * Expands placeholder tags in text buffers, builds subreport layout files for page-designer
 * reports, and renders cube column headers as nested label/children text. ResolveIncludeFileTags
 * calls ResolveSecurityTags, then fills numbered and named URL-parameter tags from the current WCF
 * request, encoding each value for JavaScript or HTML. PageDesignerSubReportsPrepare walks the
 * subreport references in a layout, finds each published item, runs
 * PageDesignerQueryValidateSubQueries on it, and recurses into nested layouts. It shares a ref
 * depth counter across calls, writes each sub layout to a file, and records that path in the
 * reference before rewriting the parent layout. ColumnDefinition turns a flat list of tuples into
 * a tree, then writes it out depth-first with a shared field counter. The remaining static fields
 * and enums hold process-wide settings used by other parts of the class.
 */
using System;
using System.Collections.Generic;
using galrarix.Cube;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Publish;
using galrarix.Schema.Field;
using galrarix.Schema.GeneralList;
namespace galrarix.Service.Contract
{ 

	#region global class

	public partial class Library
	{
		/// <summary>
		/// The key lookup runs only when the buffer holds "{_security", so plain buffers make no
		/// call; the core argument is not used.
		/// </summary>
		public static void ResolveSecurityTags(ref string buffer, Core core)
		{
			if (buffer.Contains("{_security"))
			{
				string salt;
				string key = galrarix.Library.Data.SecurityInstanceTDesKeyGet(
					App.processID,
					out salt);

				// Both tags are replaced whenever either prefix is present; Replace leaves the
				// buffer unchanged when a tag is absent.
				buffer = buffer.Replace("{_securityKey}", key);
				buffer = buffer.Replace("{_securityKeySalt}", salt);
			}
		}
		// preview some special tags
		public static void ResolveIncludeFileTags(ref string buffer, Core core)
		{
			// The fixed tags are handled in this order: security, the three base-URL spellings,
			// then the numbered ptext, pnum, pj and ph families. This whole block is skipped when
			// the buffer has no "{_".
			if (buffer.Contains("{_"))
			{
				if (buffer.Contains("{_security"))
				{
					galrarix.Service.Contract.Library.ResolveSecurityTags(ref buffer, core);
				}

				// All three spellings receive the same UrlRootGet value.
				if (buffer.Contains("{_baseURL}"))
					{buffer = buffer.Replace("{_baseURL}", UrlRootGet());}

				if (buffer.Contains("{_baseUrl}"))
					{buffer = buffer.Replace("{_baseUrl}", UrlRootGet());}

				if (buffer.Contains("{_System.Rest.URL}"))
					{buffer = buffer.Replace("{_System.Rest.URL}", UrlRootGet());}

				if (buffer.Contains("{_p"))
				{
					if (buffer.Contains("{_ptext"))
					{
						// Indices 0 to 10 are always replaced, so a missing URL parameter turns
						// {_ptext3} into the encoded empty default. From 11 on, the loop stops at
						// the first absent tag. For example, if the buffer has {_ptext12} but no
						// {_ptext11}, the loop breaks at 11 and {_ptext12} stays in the text. The
						// parameter value is read before that check.
						for (int i = 0; i < 101; i++)
						{
							string value = UrlParamValueGet("ptext" + i.ToString(), "");

							if (i > 10 && !buffer.Contains("{_ptext" + i.ToString() + "}"))
								{break;}

							buffer = buffer.Replace("{_ptext" + i.ToString() + "}",
								galrarix.Library.Strings.JavaScriptEncode(value, true));
						}
					}

					// This uses the same index scheme and JavaScriptEncode call as the ptext loop.
					if (buffer.Contains("{_pnum"))
					{
						for (int i = 0; i < 101; i++)
						{
							string value = UrlParamValueGet("pnum" + i.ToString(), "");

							if (i > 10 && !buffer.Contains("{_pnum" + i.ToString() + "}"))
								{break;}

							buffer = buffer.Replace("{_pnum" + i.ToString() + "}",
								galrarix.Library.Strings.JavaScriptEncode(value, true));
						}
					}

					// This uses the same scheme again, for pj tags.
					if (buffer.Contains("{_pj"))
					{
						for (int i = 0; i < 101; i++)
						{
							string value = UrlParamValueGet("pj" + i.ToString(), "");

							if (i > 10 && !buffer.Contains("{_pj" + i.ToString() + "}"))
								{break;}

							buffer = buffer.Replace("{_pj" + i.ToString() + "}",
								galrarix.Library.Strings.JavaScriptEncode(value, true));
						}
					}

					// Only this family uses HtmlEncode instead of JavaScriptEncode.
					if (buffer.Contains("{_ph"))
					{
						for (int i = 0; i < 101; i++)
						{
							string value = UrlParamValueGet("ph" + i.ToString(), "");

							if (i > 10 && !buffer.Contains("{_ph" + i.ToString() + "}"))
								{break;}

							buffer = buffer.Replace("{_ph" + i.ToString() + "}",
								galrarix.Library.Strings.HtmlEncode(value));
						}
					}
				}
			}

			// This is rechecked after the fixed tags, so it runs only if some "{_" tag is still
			// left. It reads WebOperationContext.Current, so it only works while a WCF web request
			// is being served.
			if (buffer.Contains("{_"))
			{
				// all url parameters for this call
				foreach (string parameter in System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters)
				{
					if (parameter == null)
						{continue;}

					// Empty parameter names are skipped, so a bare "{_}" is never produced as a
					// search tag.
					if (parameter.ToString().Length == 0)
						{continue;}

					// try the replace (maybe we don't use this parameter value so just skip it)
					if (buffer.Contains("{_" + parameter.ToString()))
					{
						string value = UrlParamValueGet(parameter.ToString(), "");

						buffer = buffer.Replace("{_" + parameter.ToString() + "}",
							galrarix.Library.Strings.JavaScriptEncode(value, true));
					}
				}
			}

			if (buffer.Contains("/*_"))
			{
				foreach (string parameter in System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters)
				{
					if (parameter == null)
						{continue;}

					if (parameter.ToString().Length == 0)
						{continue;}

					// try the replace (maybe we don't use this parameter value so just skip it)
					if (buffer.Contains("/*_" + parameter.ToString()))
					{
						string value = UrlParamValueGet(parameter.ToString(), "");

						buffer = buffer.Replace("/*_" + parameter.ToString() + "*/",
							galrarix.Library.Strings.HtmlEncode(value));
					}
				}
			}
		}

		// ------------------------------------------------------------------------
		// PageDesignerSubReportsPrepare
		// returns true if there were sub reprots
		// ------------------------------------------------------------------------
		public static bool PageDesignerSubReportsPrepare(
			Core core,
			Guid userSessionId,
			string tempRootDir,
			string rootCodeUnique,
			galrarix.Query.Publish.Item publishedItem,
			galrarix.AR.Library.Rdlx rdlxLib,
			ref string rdlx,
			ref int level)
		{
			// For each subreport reference, this looks up the published item named by its
			// description and validates that item's queries. It takes the item's layout, or a
			// blank one, and writes it to tempRootDir + codeUnique + ".rdlx". The file path goes
			// into the reference's tag, and SubReportsUpdate then rewrites the parent layout. The
			// return value is true if at least one file was written.
			try
			{
				// A call entered with level 5 or more returns true at once and leaves rdlx as is,
				// which limits how deep the recursion goes.
				if (level > 4)
					{return true;}	// for parent report

				galrarix.Schema.GeneralList.List subreports = rdlxLib.SubReportsGet(rdlx);

				if (subreports.items.Count == 0)
					{return false;} // assume no sub reports

				bool bSubreportsFound = false;

				// Every nesting level writes into this same folder, so two references to the same
				// published item share one file name.
				string subreportDir = tempRootDir;

				foreach (galrarix.Schema.GeneralList.Item subreport in subreports.items)
				{
					string description = subreport.description;
					galrarix.Query.Publish.Item subPublishedItem = new galrarix.Query.Publish.Item();

					// References with an empty description are skipped, and their tag is not
					// changed.
					if (description.Length == 0)
						{continue;}

					// get the target sub report fro, the published queries
					string code = galrarix.Query.Library.Publish.GetCode(description);
					string group = galrarix.Query.Library.Publish.GetGroup(description);
					string error;
					// The group and code both come from the description. When Find fails, the
					// reference is skipped and the error text is dropped.
					if (galrarix.Query.Library.Publish.Find(
							core,
							group,
							code,
							out subPublishedItem,
							out error) == false)
						{continue;}

					{
						// The sub layout helper takes the parent's format, colours and total
						// caption, so nested reports look like the parent.
						galrarix.AR.Library.Rdlx subRdlxLib = new galrarix.AR.Library.Rdlx(
							userSessionId,
							subPublishedItem,
							subPublishedItem.queryItem,
							rdlxLib._format,
							rdlxLib._backgroundColor,
							rdlxLib._foregroundColor,
							rdlxLib._totalCaption);

						string subRdlx = "";
						{
							subPublishedItem.pageDesigner.BufferGet();

							// The boolean result is ignored, so a failed validation does not stop
							// the subreport from being written.
							PageDesignerQueryValidateSubQueries(
								core,
								userSessionId,
								subPublishedItem.queryItem,
								subPublishedItem.pageDesigner.details);

							// An empty stored layout gets a fresh ReportNewGet layout with no
							// recursion and no UpdateVariousDetails pass.
							subRdlx = subPublishedItem.pageDesigner.details.rdlBuffer;

							// maybe no sub page designer?
							if (subRdlx.Length == 0)
								{subRdlx = subRdlxLib.ReportNewGet();}

							// maybe an internal sub report (report on a report)
							else
							{
								// The increment is undone by the finally in the recursive call, so
								// sibling subreports each recurse from the same depth. The
								// outermost call's own finally also decrements, so a caller
								// passing 0 gets -1 back.
								level = level + 1;

								PageDesignerSubReportsPrepare(
									core,
									userSessionId,
									tempRootDir,
									rootCodeUnique,
									subPublishedItem,
									subRdlxLib,
									ref subRdlx,
									ref level);

								// this updates the layout - mainly the fields to have proper formatters
								subRdlx = subRdlxLib.UpdateVariousDetails(subRdlx);
							}
						}

						string tempFileName = subreportDir;
						galrarix.Library.Files.FolderEnsureExists(tempFileName);

						// The folder and name are joined with no separator, so tempRootDir must
						// end with one. For example, "C:\\tmp\\" + "abc" + ".rdlx" gives
						// C:\tmp\abc.rdlx.
						tempFileName = tempFileName + subPublishedItem.codeUnique + ".rdlx";

						bSubreportsFound = true;
						// WriteAllText overwrites any file already at that path.
						System.IO.File.WriteAllText(
							tempFileName,
							subRdlx);

						// The tag carries the file path into SubReportsUpdate below.
						subreport.tag = tempFileName;
					}
				}

				rdlx = rdlxLib.SubReportsUpdate(rdlx, subreports);

				return bSubreportsFound;
			}
			catch (Exception e1)
				{throw new Exception("PageDesignerSubReportsPrepare:" + e1.Message);}
			finally
			{
				// This runs on every exit, including the early returns and the rethrown exception.
				// Any exception reaches the caller only as a new Exception with this method's name
				// prepended to the message.
				level = level - 1;
			}
		}

		// ------------------------------------------------------------------------
		// PageDesignerQueryValidateSubQueries
		// -- Validate the query to setup some stuff
		// ------------------------------------------------------------------------
		public static bool PageDesignerQueryValidateSubQueries(
			Core core,
			System.Guid userSessionId,
			galrarix.Query.Command.Item qiMain,
			PageDesignerDetails details)
		{
			// Each enabled query item gets a hint appended and the main query's filters copied in
			// by name. It is then validated through one Process that is created only when the
			// first enabled item gets this far.
			galrarix.Query.Process query = null;

			try
			{
				for (int i = 0; i < details.queryItems.Count; i++)
				{
					PageDesignerQueryItem qiItem = details.queryItems[i];

					if (qiItem.enable == false)
						{continue;}

					galrarix.Query.Command.Item qi = qiItem.queryItem;

					if (qi.options == null)
						{qi.options = new galrarix.Query.Command.Options();}

					// The hint is appended on every call, so validating the same item twice adds
					// it twice.
					qi.options.hints += "<SetDynamicOutputs/>";

					// ------ in case of drills, pass the paret filters
					foreach (FilterItem filterItem in qiMain.filter.items)
					{
						if (filterItem.name.Length == 0)
							{continue;}

						// Every destination filter whose name equals a named main-query filter
						// (case-sensitive Equals) gets a clone of that filter's items and its op.
						// For example, a main filter "Region" with items East overwrites the items
						// of each subquery filter called "Region".
						for (int j = 0; j < qi.filter.items.Count; j++)
						{
							FilterItem filterItemDestination = qi.filter.items[j];
							if (filterItemDestination.name.Length == 0)
								{continue;}

							if (filterItemDestination.name.Equals(filterItem.name) == false)
								{continue;}

							// copy the source details to this one
							filterItemDestination.items = filterItem.CloneItems();
							filterItemDestination.op = filterItem.op;
						}
					}
					// ------ end of drills

					if (query == null)
						{query = new galrarix.Query.Process(core);}

					// Items handled before an exception keep their hint and filter changes, even
					// though the method then returns false.
					query.Validate(
						userSessionId,
						qi,
						ValidLevel.Product,
						ValidDetails.None);
				}

				return true;
			}
			catch
			{
				// Any exception from any item ends the loop and returns false, and its details are
				// discarded.
				return false;
			}
		}


		#region Variables
		public enum QueryResolveMode
		{
			Prompt,
			Lookup,
			Report,
			Feed
		}

		public enum QueryDetailsStatus
		{
			Ok,
			InvalidQuery,
			SignInRequired,
			AccessCodeRequired,
			TwoFactorCodeRequired,
			Error
		}
		public enum KendoUiComponentType { DatePicker, DateTimePicker, ComboBox, MultiSelect, TimePicker };

		public static SessionTimeOutMinutes _sessionTimeOutMinutes = new SessionTimeOutMinutes();

		// support for custom 'Authorization' headers validated via the web.config setting                
		public static string _webHeaderAuthorizationContains = "";
		public static string _webHeaderAuthorizationInvokeMethod = "";
		public static galrarix.Eval.Library _webHeaderAuthorizationInvokeLib = null;
		public static object _webHeaderAuthorizationInvokeObject = null;
		// added support for new methodology that populates 'WebHeaderAuthorizationCustomXxxxxx'
		// every time a user logs in
		private static DateTime _webHeaderAuthorizationCustomLastHeaderLastTime = DateTime.Now;
		/// <summary>
		/// These private static values are shared by every request in the process, with a lock
		/// object kept beside them.
		/// </summary>
		private static string _webHeaderAuthorizationCustomLastHeaderAuthorization = "";
		private static string _webHeaderAuthorizationCustomLastHeaderUserToken = "";
		private static Object _webHeaderAuthorizationCustomLastHeaderLock = new object();

		// support for special ASP cookie validation/authorization
		public static string _webAspAuthorizationValidationKey = "";
		public static string _webAspAuthorizationDecryptionKey = "";
		public static string _webAspAuthorizationCookieCode = "";
		public static int _webAspAuthorizationOffset = (25 * 2) + 1;

		/// <summary>
		/// Global font and color system customization for use by any profile code (of particular interest to multi-tenant systems)
		/// </summary>
		public static galrarix.Schema.GeneralList.List _globalCust = new galrarix.Schema.GeneralList.List();

		/// <summary>
		/// Pairs a cube tuple with a line of text.
		/// </summary>
		private class TupleColumns
		{
			public galrarix.Cube.Tuple tuple { get; set; }
			public string line { get; set; }

			public TupleColumns()
			{
			}
		}


		// prince XML
		private static bool _priceXmlCheckDone = false;
		public static bool _princeXmlActive = false;
		public static string _princeXmlAppPath = "";
		public static string _princeXmlDefaultProfile = "";
		public static string _princeXmlDefaultOptions = "";
		public static string _princeXmlTempFolder = "";
		public static int _princeXmlFileIndex = 0;

		// kendo
		public static bool _kendoLibraryActive = false;

		/// <summary>
		/// A node in the column header tree: nodes with Children are groups, and nodes with null
		/// Children are leaf columns.
		/// </summary>
		public class ColumnDefinition
		{
			public galrarix.Cube.Member member { get; set; }
			public List<ColumnDefinition> Children { get; set; }
			public bool Total { get; set; }
			/// <summary>
			/// Tuples are grouped by their member at Level, using the Member type's own equality as
			/// the dictionary key, and each group becomes a child node. Recursion stops once Level
			/// + 1 reaches the member count of the first tuple. For example, tuples
			/// (A,x),(A,y),(B,x) at level 0 give children A with two tuples and B with one. At
			/// level 1, A gets leaves x and y, and B gets leaf x.
			/// </summary>
			static public void BuildColumnDefintionFromTuple(ColumnDefinition cd, List<galrarix.Cube.Tuple> columnMembers, int Level, string totalCaption)
			{
				Dictionary<galrarix.Cube.Member, List<galrarix.Cube.Tuple>> children = new Dictionary<galrarix.Cube.Member, List<galrarix.Cube.Tuple>>();
				List<galrarix.Cube.Tuple> childTuples = new List<galrarix.Cube.Tuple>();
				foreach (galrarix.Cube.Tuple tuple in columnMembers)
				{
					galrarix.Cube.Member member = tuple.Members[Level];
					if (tuple.Members[Level] == null)
					{
						// A null member stands for a total. Its caption defaults to "Total" when
						// totalCaption is null or empty.
						if (totalCaption == null)
						{ totalCaption = "Total"; }
						else if (totalCaption.Length == 0)
						{ totalCaption = "Total"; }

						member = new galrarix.Cube.Member(totalCaption, null);
					}
					if (children.TryGetValue(member, out childTuples))
					{
						childTuples.Add(tuple);
					}
					else
					{
						children.Add(member, new List<galrarix.Cube.Tuple>(new galrarix.Cube.Tuple[] { tuple }));
					}
				}

				cd.Children = new List<ColumnDefinition>();
				foreach (KeyValuePair<galrarix.Cube.Member, List<galrarix.Cube.Tuple>> kvp in children)
				{
					ColumnDefinition child = new ColumnDefinition();
					child.member = kvp.Key;
					cd.Children.Add(child);
					// An empty columnMembers never reaches this index, because the loop has no
					// groups to visit.
					if (Level + 1 < columnMembers[0].Members.Count)
					{
						BuildColumnDefintionFromTuple(child, kvp.Value, Level + 1, totalCaption);
					}
				}
			}

			/// <summary>
			/// The tree is written depth-first. Groups become label/children entries, and leaves
			/// become key "fN" entries, where FieldIndex rises once per leaf, so keys read f0, f1
			/// and so on from left to right. A root with no member emits only its comma-joined
			/// children, and any exception makes this node render as "".
			/// </summary>
			public string ToString(ref int FieldIndex, galrarix.Cube.Dimension MeasureDimension)
			{
				try
				{
					string str = "";

					if (this.Children != null)
					{
						if (this.member != null)
						{
							string v = galrarix.Service.Contract.Library.FormatColumnHeaderMember(member);

							// A group whose member has no dimension, such as a generated total,
							// renders as nothing.
							if (this.member.Dimension == null) { return ""; }

							if (this.member.Dimension != null)
							{
								switch (this.member.Dimension.ColumnItem.dataType)
								{
									case CalDataType.Icon:
									case CalDataType.URL:
									case CalDataType.HTML:
										break;
									default:
										{ v = System.Web.HttpUtility.HtmlEncode(v); break; }

								}
							}


							// Double quotes become apostrophes and line breaks become spaces. The
							// double-space Replace runs once, so "a   b" becomes "a  b".
							str = "{ label: \"" + v.Replace("\"", "'").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("  ", " ") + "\"  , children: [ ";
						}
						for (int i = 0; i < this.Children.Count; i++)
						{
							str = str + Children[i].ToString(ref FieldIndex, MeasureDimension) + ((i == Children.Count - 1) ? "" : ",");
						}
						if (this.member != null)
						{
							str = str + "]}";
						}
					}
					else
					{
						string classname = "";
						string formatter = "";
						if (this.member.Dimension == null) { classname = @",className: 'align-rightTotal'"; }
						string caption = galrarix.Service.Contract.Library.FormatColumnHeaderMember(member);

						if (this.member.Dimension != null)
						{
							switch (this.member.Dimension.ColumnItem.dataType)
							{
								case CalDataType.Icon:
								case CalDataType.URL:
								case CalDataType.HTML:
									break;
								default:
									{ caption = System.Web.HttpUtility.HtmlEncode(caption); break; }

							}
						}

						// The {FORMATTER} and {CLASSNAME} placeholders are filled in after the
						// formatter is chosen below.
						str = @"{ key: ""f" + FieldIndex++ + @""", label: """ + caption.Replace("\"", "'").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("  ", " ") + @""" {FORMATTER}  {CLASSNAME}  } ";

						buildColumnDefinitonFormatter(MeasureDimension, out formatter, out classname);

						// The defaults apply when the type-based choice left a value empty, such
						// as String columns, which get no class name.
						if (formatter == "") { formatter = @",formatter:'number' "; }
						if (classname == "") { classname = @",className: 'align-right'"; }

						str = str.Replace("{FORMATTER}", formatter);
						str = str.Replace("{CLASSNAME}", classname);

					}
					return str;
				}
				catch (Exception)
				{
					return "";
				}
			}

			public static void buildColumnDefinitonFormatter(galrarix.Cube.Dimension dim, out string formatter, out string classname)
			{
				formatter = "";
				classname = "";

				galrarix.Query.Command.OutputItem outputItem = dim.QueryOutputItem;
				bool useCustomFormat = false;
				int index = dim.Index;
				galrarix.Query.Command.OutputFormat format = outputItem.attributes.GetFormat();

				bool periodFormat = galrarix.Query.Library.Output.GetDataType(outputItem) == CalDataType.Period
					&& format.fPeriod != null
					&& format.fPeriod.Active();

				if (periodFormat == false)
				{
					if (galrarix.Query.Library.Output.GetDataTypeBase(outputItem) == CalDataTypeBase.Number && format.fNumber != null && format.fNumber.Active())
						{ useCustomFormat = true; }
					else if (galrarix.Query.Library.Output.GetDataTypeBase(outputItem) == CalDataTypeBase.Date && format.fDate != null && format.fDate.Active())
						{ useCustomFormat = true; }
				}

				// Types not listed, such as Period, leave both values empty, so ToString applies
				// its numeric defaults.
				switch (galrarix.Query.Library.Output.GetDataType(outputItem))
				{
					case CalDataType.Icon:
						formatter = ",formatter: myCellFormaterIcon";
						break;
					case CalDataType.HTML:
						formatter = ",formatter: myCellFormaterHtml";
						break;
					case CalDataType.String:
						formatter = ",formatter: myCellFormaterText";
						break;
					case CalDataType.Integer:
						if (useCustomFormat)
							{ formatter = ",formatter: myCellFormaterF" + index.ToString(); }
						else
							{ formatter = ",formatter: myCellFormaterInteger"; }
						classname = ",className:'align-right'";
						break;
					case CalDataType.Decimal:
						if (useCustomFormat)
							{ formatter = ",formatter: myCellFormaterF" + index.ToString(); }
						else
							{ formatter = ",formatter:myCellFormaterDecimal"; }
						classname = ",className:'align-right'";
						break;
					case CalDataType.Currency:
						if (useCustomFormat)
							{ formatter = ",formatter: myCellFormaterF" + index.ToString(); }
						else
							{ formatter = ",formatter:myCellFormaterCurrency"; }
						classname = ",className:'align-right'";
						break;
						if (useCustomFormat)
							{ formatter = ",formatter: myCellFormaterF" + index.ToString(); }
						else
							{ formatter = ",formatter:YAHOO.widget.DataTable.formatNumber"; }
						classname = ",className:'align-right'";
						break;
					case CalDataType.Date:
						if (useCustomFormat)
							{ formatter = ",formatter: myCellFormaterF" + index.ToString(); }
						else
							{ formatter = ",formatter:YAHOO.widget.DataTable.formatDate"; }
						break;
					case CalDataType.DateTime:
						if (useCustomFormat)
							{ formatter = ",formatter: myCellFormaterF" + index.ToString(); }
						else
							{ formatter = ",formatter:YAHOO.widget.DataTable.formatDate"; }
						break;
					case CalDataType.URL:
						// URL outputs that are drill links get their own formatter; other URLs get
						// the plain URL formatter.
						if (outputItem.function == OutputFunction.DrillLink)
							{ formatter = ",formatter: myCellFormaterDrillLink"; }
						else
							{ formatter = ",formatter: myCellFormaterUrl"; }
						break;
					default:
						break;
				}
			}
		}

		private static galrarix.Query.Publish.Item _dashPageListPublishItemCache = null;

		// custom css
		public static bool _customCssActive = false;
		private static bool _customCssCheckDone = false;
		public static string _customCssFolder = "";
		public static string _customCssList = "";

		public enum CustomCssCategory
		{
			PublishList,
			Report,
			Table,
			TableBasic,
			Pivot,
			Chart,
			EntryFormList,
			EntryForm,
			Logon,
			Dash
		}
		
		private static int _useOnlineLibaries = -77;

		private static bool _useHttps = false;


		#endregion

	}
	#endregion

}
