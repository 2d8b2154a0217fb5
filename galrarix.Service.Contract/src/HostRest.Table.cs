/*
 * Builds the HTML page for the interactive table view of a published report query and returns it
 * as a stream. It loads an HTML template resource and fills its placeholder markers one at a time,
 * using Replace or EncHtmlSub, with values from RestQueryDetails and from request parameters:
 * paging, scrolling, borders and margins, column definitions, sort functions, drill menus and the
 * data source URL. Before any of that, several early returns hand the request to other handlers:
 * PDF preparation, sign-in or access-code prompts, media-type overrides and split sub-tables.
 * Lookup mode swaps in the lookup query and adds a search prompt. Any exception becomes an error
 * message page.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using galrarix.Query.Command;
using galrarix.Query.Publish;
using CalDataType=galrarix.Schema.Field.CalDataType;

namespace galrarix.Service.Contract {
public partial class HostRest:IDisposable {
/// <summary>
/// Return report query table view
/// </summary>
/// <returns></returns>
public Stream Table() {
	// Only used later to hold the resize script text before it is injected into the template.
	string xml;
	// Reused for several yes/no request parameters (rowSelectFilter, showRowSelect, showRowHover),
	// each read and consumed before the next overwrites it.
	string sPromptAreaFilter="";
	// Collects the post collection, base URL, security, language and publish item; the fields are
	// filled by QueryDetailsGet in the switch below, so nothing on d beyond postCollection is
	// relied on before that call.
	RestQueryDetails d=new RestQueryDetails(_sessionList);
	try {
	// Set before any branch so that error pages, prompts and the table page are all served as
	// HTML.
	if ( System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType!="text/html" ) System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType="text/html";

	/*show as pdf?*/
	if (Library.UrlParamValueGet("prepareAs",d.postCollection,"",true).Contains("PDF")) return TableBasic();

	string ret=Library.ResourceGetText("ReportTableAdvanced.htm");
	// QueryDetailsGet fills d and reports a status; only Ok goes on to build the table, and every
	// other status returns a different page at once.
	switch (Library.QueryDetailsGet(_core,d,true,true)) {
		case Library.QueryDetailsStatus.InvalidQuery:
			return MessageError(d.errorMessage,"",false);
		case Library.QueryDetailsStatus.SignInRequired:
			return UserSessionCheck(_core,d.baseURL,d.security);
		case Library.QueryDetailsStatus.AccessCodeRequired:
			return _UserAccessCode(d.languageCode,false,d.publishItem.title);
		case Library.QueryDetailsStatus.TwoFactorCodeRequired:
			return _UserAccessCode(d.languageCode,true,d.publishItem.title);
		case Library.QueryDetailsStatus.Error:
		default:
			// For an error on a bare Table address, ending in "/Table", "/Table/" or "/Table?",
			// the window is closed instead of showing the message.
			if (d.baseURL.EndsWith("/Table/") || d.baseURL.EndsWith("/Table?") || d.baseURL.EndsWith("/Table")) return PageClose();
			return MessageError(d.errorMessage,"");
		case Library.QueryDetailsStatus.Ok:
			// Cascade values are applied only in report or prompt mode, and before the
			// media-override and split checks below, so both of those see them.
			if (d.publishItem.queryItem.cascade!=null) {
				if (d.qmode==RestQueryDetails.QMode.Report || d.qmode==RestQueryDetails.QMode.Prompt) {
					Library.QueryCascadeSet(_core,d);
				}
			}
			/*steam back media formated file if requested?*/
	
			if (Library.FilterMediaTypeOverridePresentGet(d,"table")) {
				// A media-type override streams a differently formatted file straight back, and
				// the HTML template is not used at all.
				return _ReportMediaTypeOverrideSteam(d,"table");
			}
			/*steam back split or page set sub table?*/
			if (d.qmode!=RestQueryDetails.QMode.Lookup) {
				// The split filter comes from fltSplit after grooming, or else from the layout's
				// splitOnFilterName. It is skipped when the URL has &splitMn=1 or a drill id is
				// set. If TableSplit returns false, rendering goes on as a normal table.
				string tableSplitNode=Library.UrlParamValueGet("fltSplit",d.postCollection,"",true);
				Library.SplitNameGroom(ref tableSplitNode);
				if (tableSplitNode.Length==0) tableSplitNode=d.publishItem.layout.splitOnFilterName;
				if (tableSplitNode.Length>0 && !d.baseURL.Contains("&splitMn=1")) {
					if(d.drillId.Length==0) {
						if (TableSplit(d,tableSplitNode,"table",d.publishItem.layout.splitBasedOnLookup,out Stream splitContent)) return splitContent;
					}
				}
			}

			// The openInWin request value is passed through into the template unchanged apart from
			// HTML encoding.
			string sOpenInWin=Library.UrlParamValueGet("openInWin",d.postCollection,"",true);
			ret=EncHtmlSub(ret,"/*openInWin*/",sOpenInWin);


			//set default connection timeout
			if(d.overrideConnTimeout>=0) {
				// A negative overrideConnTimeout means no override, and the template then gets
				// "0".
				ret=EncHtmlSub(ret,"{_connTimeout}",d.overrideConnTimeout.ToString());
			} else {
				ret=EncHtmlSub(ret,"{_connTimeout}","0");
			}

			/*if lookup start to build new suitable query*/
			if (d.qmode==RestQueryDetails.QMode.Lookup) {
				////Handle the default out of reasonable paging size
				if (d.publishItem.table.pageSize<5) d.publishItem.table.pageSize=20;

				// In lookup mode a page size below 5 has already become 20, and the title is fixed
				// to "Lookup" before ReportTitle runs with its lookup flag set.
				ret=EncHtmlSub(ret,"{_reportTitle}","Lookup");
				_ReportTagsTitlesSet(d);
				ret=Library.ReportTitle(_core,d,ret,OutputType.Table,true);
				ret=EncHtmlSub(ret,"{_pageSize}",Library.UrlParamValueGet("pageSize",d.postCollection,d.publishItem.table.pageSize.ToString(),true));
				ret=EncHtmlSub(ret,"{_lookupCode}",d.lookupCode);
				ret=RefreshPageRateSet(d,ret,0);
				// Builds the URL that the prompt's Find button calls to refresh the lookup. It
				// carries the query, any product, super and table codes, and the session id when
				// the base URL lacks one.
				string sBaseURL=Library.RedirectBaseURL(d.baseURL,"Table","query="+EncUrl(d.queryCode),true);
				if (d.productCode.Length>0) sBaseURL+="&productcode="+EncUrl(d.productCode);
				if (d.superCode.Length>0) sBaseURL+="&supercode="+EncUrl(d.superCode);
				if (d.tableCode.Length>0) sBaseURL+="&tablecode="+EncUrl(d.tableCode);
				if (sBaseURL.Contains("usid=")==false) sBaseURL+="&usid="+d.security.userSessionId;
				//Get the schema specified filters to apply to other filter based lookup's 
				foreach(FilterItem f in d.publishItem.queryItem.filter.items) {
					// Copies every other filter's current values, flt<name> and flt<name>_2, into
					// the refresh URL so the refreshed lookup keeps them. The filter being looked
					// up is skipped. The "<!>" default tells an absent parameter apart from an
					// empty one, so empty values are still passed on.
					if (f.name.Length!=0) {
						string fltName="flt"+f.name;
						if (!fltName.Equals(d.lookupCode) && !(fltName+"_2").Equals(d.lookupCode)) {
							string val=Library.UrlParamValueGet(fltName,d.postCollection,"<!>");if (!val.Equals("<!>")) sBaseURL+="&"+fltName+"="+EncUrl(val);
							val=Library.UrlParamValueGet(fltName+"_2",d.postCollection,"<!>");if (!val.Equals("<!>")) sBaseURL+="&"+fltName+"_2="+EncUrl(val);
						}
					}
				}
				string pv="";
				string lookupFromCode=Library.UrlParamValueGet("lookupvalue",d.postCollection,"");
				string sLookupWildcard=Library.UrlParamValueGet("lookupWild",d.postCollection,"");
				
				// The lookupWild parameter becomes the " checked " attribute for the wildcard
				// checkbox, or an empty string.
				if (galrarix.Library.Data.IsYes(sLookupWildcard)) {
					sLookupWildcard=" checked ";
				} else { sLookupWildcard=""; }
				
				// Values shown in attributes are HTML-encoded. The JavaScript call arguments are
				// EncJS-encoded and then EncHtml-encoded because they sit inside an onclick
				// attribute. The outer div carries xid="contentAlignLeft", which the alignment
				// step further down also rewrites.
				pv="<div id='sl-lookup-options' xid=\"contentAlignLeft\">\r\n"+
				   "<div id='sl-lookup-qb-filters' style='display:none'>"+
				    "<input class=\"k-input k-textbox\" type=\"text\" id=\"sl-lookup-qb-filters-v1\" autocomplete='off' title=\""+EncJS(_core.localization.GetTextLang("Value",d.languageCode))+"\" value=\""+EncHtml(lookupFromCode)+"\" />"+
				    "<input class=\"k-input k-textbox\" type=\"text\" id=\"sl-lookup-qb-filters-v2\" autocomplete='off' title=\""+EncJS(_core.localization.GetTextLang("FilterValueTo",d.languageCode))+"\" value=\""+EncHtml(lookupFromCode)+"\" />"+
				    "<a class='k-icon k-i-close' style='cursor:pointer;' title=\""+EncJS(_core.localization.GetTextLang("DataClear",d.languageCode))+"\" onclick=\"LookupClearQB()\"></a>\r\n"+
				   "</div>"+
				   "<input class=\"lookupValue k-input k-textbox\" type=\"text\" id=\"lookupValueRefresh\" autocomplete='off' style=\"margin-right:0px;width:200px;\" value=\""+EncHtml(lookupFromCode)+"\" />\r\n"+
				   "<a class='k-icon k-i-zoom' style='cursor:pointer;' title=\""+EncJS(_core.localization.GetTextLang("Find",d.languageCode))+"\" onclick=\"LookupDisplay('"+EncHtml(EncJS(sBaseURL))+"','"+EncHtml(EncJS(d.lookupCode))+"')\"></a>\r\n"+
				   "<a class='k-icon k-i-close' style='cursor:pointer;'  title=\""+EncJS(_core.localization.GetTextLang("DataClear",d.languageCode))+"\" onclick=\"LookupClear('"+EncHtml(EncJS(d.lookupCode))+"')\"></a>\r\n"+
				   "<span style='white-space:nowrap;'><input style='vertical-align:middle;' id='slUseWildcard' "+sLookupWildcard+" type=\"checkbox\" ><label for='slUseWildcard' style='font-size: 0.85em;'>"+EncHtml(_core.localization.GetTextLang("FilterUseLikeSearch",d.languageCode))+"</label></span>\r\n"+
				   "</div>\r\n";
				// A plain Replace is used here because pv is already encoded markup.
				ret=ret.Replace("<!--lookupPromptArea-->",pv);
				// Row-select filtering is always off for lookups.
				ret=ret.Replace("{_rowSelectFilterOn}","0");
			}
			else {
				/*Other table output whether standalone or report*/
				if (d.publishItem.table.pageSize<=0)  d.publishItem.table.pageSize=90000;	/*If not set then the default is to show all*/

				// Non-lookup tables with a page size of 0 or below have already been given 90000,
				// which in practice shows every row on one page.
				_ReportTagsTitlesSet(d);
				ret=Library.ReportTitle(_core,d,ret,OutputType.Table,false);
				ret=EncHtmlSub(ret,"{_pageSize}",Library.UrlParamValueGet("pageSize",d.postCollection,d.publishItem.table.pageSize.ToString(),true));
				ret=EncHtmlSub(ret,"{_lookupCode}","");
				// Lookups pass 0 as the refresh rate; report tables pass their configured
				// refreshSeconds.
				ret=RefreshPageRateSet(d,ret,d.publishItem.table.refreshSeconds);
				ret=ret.Replace("(<!--lookupPromptArea-->",""); //if a leftover (+lookup viewer debug expression then if left would be a syntax error in js e.g php pre bind even if not used
				
				// Turns rowSelectFilter into "1" or "0": a value starting with Y or T gives "1",
				// and one starting with N, F or 0 gives "0". Any other integer is kept as written,
				// so "2" stays "2". Other text is decided by IsYes.
				sPromptAreaFilter=Library.UrlParamValueGet("rowSelectFilter",d.postCollection,"0",true);
				if(sPromptAreaFilter.StartsWith("Y",StringComparison.OrdinalIgnoreCase) || sPromptAreaFilter.StartsWith("T",StringComparison.OrdinalIgnoreCase)) {
					sPromptAreaFilter="1";
				} else if(sPromptAreaFilter.StartsWith("N",StringComparison.OrdinalIgnoreCase) || sPromptAreaFilter.StartsWith("F",StringComparison.OrdinalIgnoreCase) || sPromptAreaFilter.StartsWith("0")) {
					sPromptAreaFilter="0";
				} else if(!int.TryParse(sPromptAreaFilter,out _)) {
					sPromptAreaFilter=galrarix.Library.Data.IsYes(sPromptAreaFilter) ? "1" : "0";
				}
				ret=ret.Replace("{_rowSelectFilterOn}",sPromptAreaFilter);
			} /*if table or lookup based query*/

			// A page size of exactly 25 adds nothing to the marker; any other size is appended, so
			// 90000 gives ",90000".
			if (d.publishItem.table.pageSize==25) {
				ret=EncHtmlSub(ret,"{_pageSizeCustom}","");
			} else {
				ret=EncHtmlSub(ret,"{_pageSizeCustom}","," + d.publishItem.table.pageSize.ToString());
			}
			//Offset scrolling frame height if freeze header and height set
			if (d.publishItem.table.freezeHeaderRow) {
				// With a frozen header, the height parameter (with "px" removed), or the table
				// height if absent, goes through HeightAdjusted. The result is stored in
				// overrideHeight, which the vertical-scroll step below then uses in place of the
				// table height.
				int heightAdj=d.publishItem.table.HeightAdjusted(galrarix.Library.Data.ValInt(Library.UrlParamValueGet("height",d.postCollection,d.publishItem.table.height.ToString(),true).Replace("px","")),false);
				d.overrideHeight=heightAdj.ToString()+"px";
			}

			//	HorizontalScrolling Logic to enable scrolling widget
			string tableScroll=Library.UrlParamValueGet("tableScroll",d.postCollection,"",true).ToLower();
			// Tokens in tableScroll: "!h" turns horizontal scrolling off and "h" turns it on, and
			// the same holds for v. The negated form is tested first because "!h" also contains
			// "h". For example, "h!v" gives horizontal on and vertical off.
			if (tableScroll.Length>0) {
				if (tableScroll.Contains("!h")) {
					d.publishItem.table.scrollHorz=false;
				} else if (tableScroll.Contains("h")) {
					d.publishItem.table.scrollHorz=true;
				}
				if (tableScroll.Contains("!v")) {
					d.publishItem.table.scrollVert=false;
				} else if (tableScroll.Contains("v")) {
					d.publishItem.table.scrollVert=true;
				}
			}
			if (d.publishItem.table.scrollHorz || d.publishItem.table.scrollVert) {
				// When either scroll direction is on, the template's table constructor is swapped
				// for the scrolling variant, and the chosen width and height options are inserted.
				ret=ret.Replace("YAHOO.widget.DataTable(","YAHOO.widget.ScrollingDataTable(");
				var pv3="";
				if (d.publishItem.table.scrollHorz) {
					int marginx4w=0;
					// Filter-pane reports drop the margin correction so the width below is not
					// reduced.
					if (d.publishItem.report.DefaultTypeIsFilterPane(null,false)) { /*Supress report margin correction for filter pane widgets*/
						d.publishItem.table.marginWidth=0;
					}
					if (d.publishItem.table.marginWidth>0) marginx4w=d.publishItem.table.marginWidth;
					if (d.publishItem.table.width<=0) {
						pv3=",width:'100%'";
					} else {
						// Example: width 600 with marginWidth 20 gives ",width:'580px'"; a width
						// of 0 or below gives 100%.
						pv3=",width:'"+(Convert.ToInt32(d.publishItem.table.width)-marginx4w).ToString()+"px'";
					}
					ret=ret.Replace(" /*_HorzScrollTopSetup*/","HorzScrollTopSetup();");
				}
				if (d.publishItem.table.scrollVert) {
					int height=d.publishItem.table.height;
					// overrideHeight, set by the frozen-header step or by the caller, takes
					// precedence over the table height; a height of 0 or below gives 100%.
					if (d.overrideHeight.Length>0) height=galrarix.Library.Data.ValInt(d.overrideHeight.Replace("px",""));
					if (height<=0) {
						pv3+=",height:'100%'";
					} else {
						pv3+=",height:myScrollHeight("+height.ToString()+")";
					}
				}
				ret=ret.Replace("/*_scrollingOptions*/",pv3);
			} else {
				ret=ret.Replace("/*_scrollingOptions*/",""); //Clear out marker in empty case
			}
			xml=Library.ResourceGetText("iFrameResizeChild.js");
			ret=ret.Replace("/*_ResizeLogic*/",xml);

			string columns="";
			string schame="";
			// fnum counts visible columns only, giving keys f1, f2 and so on, because f0 is
			// reserved for the hidden RowCat column.
			int fnum=0;
			galrarix.Query.Command.Item queryItem=null;
			// A lookup query with no output columns gets a placeholder column captioned ".." so
			// the table always has at least one data column.
			if (d.qmode==RestQueryDetails.QMode.Lookup) {
				queryItem=d.lookupQueryItem;
				if (queryItem.output.items.Count==0) {
					OutputItem col=new OutputItem("",OutputFunction.None);
					col.attributes.caption="..";
					queryItem.output.Add(col);
				}
			}
			else {
				queryItem=d.publishItem.queryItem;
			}


			//File downloader manager annotation processing
			Library.AnnotationsSetup(d,ref ret);
			//Common icons 
			Library.IconOptions(_core,d,ref ret,false);


			//Add RowCat as hidden column with id 0, but does not work in some browsers unresolved.
			columns+="{ key:\"f0\",label:\"RowCat\",hidden:true }";
			// The response schema starts with f0 to match the hidden RowCat column, which lines up
			// with drowcat=yes in the data source URL.
			schame+="{ key:\"f0\" }";
			string formaters="";
			string sortFunctions="";
			string cellFormatStyle="";
			string headerStyle="";
			string splitHead2="";
			string headerStackStyle="";
			string headerStack="";
			// headerRows is raised once per visible column and twice more whenever a new
			// stacked-header group opens. Its current value numbers the header liner id used for
			// the group's style.
			int headerRows=2; //L1=headerrowkeyS, L2=headercolumnkeyS
			if (queryItem!=null) {
				foreach(OutputItem outp in queryItem.output.items) {
					if (!outp.hidden) {
						fnum+=1;

						if (columns.Length>0) columns+=",\r\n";
						// Besides the caption, GetDescription returns through out parameters the
						// stacked-header group name and its style for this column.
						string name=galrarix.Query.Library.Output.GetDescription(queryItem,outp,false,null,out splitHead2,out headerStackStyle);
						// Columns with no output function get an empty label.
						if (outp.function==OutputFunction.None) name="";
						//Local table filter specific 
						if (name.Contains("{_System.Rest.URL}")) name=name.Replace("{_System.Rest.URL}",Library.UrlRootGet());
						// Consecutive columns that share a splitHead2 are nested as children of
						// one parent header. Example: A and B in group g1, then C with no group. A
						// opens "{ label: "g1", children: [", B is added inside it, and C first
						// trims the trailing comma and closes the group with "]}".
						if (splitHead2.Length>0) {
							headerRows++;
							if (headerStack!=splitHead2) {
								headerRows++; //extra for header stacking inner td itself
								if (headerStackStyle.Trim().Length>0) {
									// The style targets the header liner numbered by headerRows
									// after it was just raised.
									cellFormatStyle+=" #yui-dt0-th-yui-dt-col"+(headerRows).ToString()+"-liner { "+headerStackStyle+";}\r\n";
								}
								headerRows++;
								if (headerStack.Length>0) {
									headerStack="";
									columns+="]}\r\n\r\n,";
								}
								//start of new header region reset certain vars unless defined
								if (headerStackStyle.Length==0) headerStackStyle="text-align:center;";
								columns+="{ label: \""+EncJS(splitHead2)+"\", children: [ \r\n";
							}
							headerStack=splitHead2;
						} else {
							headerRows++;
							// The trailing ",\r\n" is removed before closing the group because an
							// array must not end in a comma.
							if (headerStack.Length>0) { //check for dangling ',' crt is not required unless something after
								if (columns.EndsWith(",\r\n")) {
									columns=galrarix.Library.Strings.MidZ(columns,0,columns.Length-3);
								}
								headerStack="";
								columns+="]}\r\n\r\n,";
							}
						}

						// key and field are both fN. The label is HTML-encoded and the name is
						// JavaScript-encoded.
						columns+="{ key:\"f"+fnum.ToString()+"\", label: \""+EncHtml(name)+"\" , name: \""+EncJS(outp.name)+"\"";

						columns+=",field:\"f"+fnum.ToString()+"\"";
						string key="f"+fnum.ToString();
						if (schame.Length>0) schame+=",\r\n";
						// The {_schamaOther} placeholder is cleared at the end of this column's
						// loop pass, so each schema entry ends as { key:"fN" }.
						schame+="{ key:\""+key+"\" {_schamaOther} }";
						// When BuildCustomFormatterItem returns code, it defines
						// myCellFormaterF<n>. The numeric, boolean, percentage and date cases
						// below then use that formatter in place of the built-in one.
						string format=Library.BuildCustomFormatterItem(outp,fnum);
						if (format.Length>0) formaters+=format;

						string sortorder="";
						string column_width="";

						// Only left, right and center become a className; any other alignment
						// value is dropped.
						string horzHeader=outp.attributes.GetFormatColumnHeaderAlign();
						if (horzHeader.Length>0) {
							if (horzHeader.Equals("left")) {
								horzHeader=",className:'align-left'";
							} else if (horzHeader.Equals("right")) {
								horzHeader=",className:'align-right'";
							} else if (horzHeader.Equals("center")) {
								horzHeader=",className:'align-center'";
							} else {
								horzHeader="";
							}
						}

						// The data type decides the formatter, the default alignment and the sort
						// function. Each sortable type gets a small wrapper named after its key:
						// for f3 a number column gets SortNumbersf3, which calls SortNumbers with
						// "f3".
						switch (galrarix.Query.Library.Output.GetDataType(outp)) {
							case CalDataType.String:
								columns+=",formatter:myCellFormaterText"+horzHeader;
								if (horzHeader.Length>0) columns+=horzHeader;
								sortorder=",sortOptions:{sortFunction:SortText"+key.ToString()+"}";
								sortFunctions+="function SortText"+key.ToString()+"(a, b, desc) { return SortText(a,b,desc,\""+key+"\"); }\r\n";
								break;
							case CalDataType.BinaryPicture:
								//Treat as text , default sorter works, use format to add image and sizing subs string dump test length
								columns+=",formatter:myCellFormaterIcon,className:'align-center'";
								if (horzHeader.Length>0) columns+=horzHeader;
								sortorder=",sortOptions:{sortFunction:SortText"+key.ToString()+"}";
								sortFunctions+="function SortText"+key.ToString()+"(a, b, desc) { return SortText(a,b,desc,\""+key+"\"); }\r\n";
								break;
							// With no header alignment given, integer, decimal, currency and
							// percentage columns default to right alignment.
							case CalDataType.Integer:
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:myCellFormaterInteger";
								}
								if (horzHeader.Length>0) {
									columns+=horzHeader;
								} else {
									columns+=",className:'align-right'"; //default to right
								}
								sortorder=",sortOptions:{sortFunction:SortNumbers"+key.ToString()+"}";
								sortFunctions+="function SortNumbers"+key.ToString()+"(a, b, desc) { return SortNumbers(a,b,desc,\""+key+"\"); }\r\n";
								break;
							case CalDataType.Decimal:
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:myCellFormaterDecimal";
								}
								if (horzHeader.Length>0) {
									columns+=horzHeader;
								} else {
									columns+=",className:'align-right'"; //default to right
								}
								sortorder=",sortOptions:{sortFunction:SortNumbers"+key.ToString()+"}";
								sortFunctions+="function SortNumbers"+key.ToString()+"(a, b, desc) { return SortNumbers(a,b,desc,\""+key+"\"); }\r\n";
								break;
							case CalDataType.Currency:
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:myCellFormaterCurrency";
								}
								if (horzHeader.Length>0) {
									columns+=horzHeader;
								} else {
									columns+=",className:'align-right'"; //default to right
								}
								sortorder=",sortOptions:{sortFunction:SortNumbers"+key.ToString()+"}";
								sortFunctions+="function SortNumbers"+key.ToString()+"(a, b, desc) { return SortNumbers(a,b,desc,\""+key+"\"); }\r\n";
								break;
							// Boolean columns get no sort function, so sortorder stays empty and
							// only sortable:true is written for them.
							case CalDataType.Boolean:
								//yui no default formatter for boolean, check bool value this (yes/no)
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:myCellFormaterBool";
								}
								break;
							case CalDataType.Percentage:
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:myCellFormaterPercent";
								}

								if (horzHeader.Length>0) {
									columns+=horzHeader;
								} else {
									columns+=",className:'align-right'"; //default to right
								}
								sortorder=",sortOptions:{sortFunction:SortNumbers"+key.ToString()+"}";
								sortFunctions+="function SortNumbers"+key.ToString()+"(a, b, desc) { return SortNumbers(a,b,desc,\""+key+"\"); }\r\n";
								break;
							case CalDataType.DateTime:
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:YAHOO.widget.DataTable.formatDate";
								}
								if (horzHeader.Length>0) columns+=horzHeader;
								sortorder=",sortOptions:{sortFunction:SortDate"+key.ToString()+"}";
								sortFunctions+="function SortDate"+key.ToString()+"(a, b, desc) { return SortDate(a,b,desc,\""+key+"\"); }\r\n";
								break;
							case CalDataType.Date:
							case CalDataType.Time:
								if (format.Length>0) {
									columns+=",formatter:myCellFormaterF"+fnum.ToString();
								} else {
									columns+=",formatter:YAHOO.widget.DataTable.formatDate";
								}
								if (horzHeader.Length>0) columns+=horzHeader;
								sortorder=",sortOptions:{sortFunction:SortDate"+key.ToString()+"}";
								sortFunctions+="function SortDate"+key.ToString()+"(a, b, desc) { return SortDate(a,b,desc,\""+key+"\"); }\r\n";
								break;

								//sortable by default on string
								if (horzHeader.Length>0) columns+=horzHeader;
								sortorder=",sortOptions:{sortFunction:SortText"+key.ToString()+"}";
								sortFunctions+="function SortText"+key.ToString()+"(a, b, desc) { return SortText(a,b,desc,\""+key+"\"); }\r\n";
								break;
							// A URL column with no output function is rendered as a drill link.
							// Otherwise it uses the URL formatter with a 48px width, unless the
							// format sets its own width.
							case CalDataType.URL:
								if (outp.function==OutputFunction.None) {
									columns+=",formatter:myCellFormaterDrillLink";
								} else {
									columns+=",formatter:myCellFormaterUrl";
									column_width="48";//48 each icon
								}
								if (horzHeader.Length>0) columns+=horzHeader; //cent in most cases
								sortorder=",sortOptions:{sortFunction:SortText"+key.ToString()+"}";
								sortFunctions+="function SortText"+key.ToString()+"(a, b, desc) { return SortText(a,b,desc,\""+key+"\"); }\r\n";
								break;
							case CalDataType.HTML:
								columns+=",formatter:myCellFormaterHtml";
								if (horzHeader.Length>0) columns+=horzHeader;
								sortorder=",sortOptions:{sortFunction:SortText"+key.ToString()+"}";
								sortFunctions+="function SortText"+key.ToString()+"(a, b, desc) { return SortText(a,b,desc,\""+key+"\"); }\r\n";
								break;
							// Columns of type None get no formatter and no sort function.
							case CalDataType.None:
								break;
						}
						// Also writes the alignment as a text-align rule on the column's cells,
						// lower-cased.
						if (outp.attributes.GetFormatColumnHeaderAlign().Length>0) {
							cellFormatStyle+=" .yui-dt0-col-f"+fnum.ToString()+"{ text-align:"+
								 outp.attributes.GetFormatColumnHeaderAlign().ToLower()+";}\r\n";
						}

						columns+=",sortable:true"+sortorder;
						columns+=",resizeable:true";
						if (outp.IsObscured()) {
							columns+=",minWidth:1,width:1";  //hidden visually but really just minimized, yahoo in hide mode is very slow, so we use minimal width
							headerStyle+="_myDataTable.hideColumn('f"+fnum.ToString()+"');";
							cellFormatStyle+=" #yui-dt0-th-f"+fnum.ToString()+"-liner { overflow:hidden;display:none;height:0;max-height:0;width:0;max-width:0;min-width:0;margin:0;padding:0;}\r\n";
							cellFormatStyle+=" td.yui-dt0-col-f"+fnum.ToString()+" { overflow:hidden;display:none;height:0;max-height:0;width:0;max-width:0;min-width:0;}\r\n";
						} else {
							// A width from the column format takes precedence over the type-based
							// width set above, such as 48 for URL columns.
							if (outp.attributes.GetFormatWidth()>0) {
								columns+=",width:"+outp.attributes.GetFormatWidth().ToString();
							}
							else if (column_width.Length>0) {
								columns+=",width:"+column_width;
							}

							// ColoursGet turns a colour into hcol and acol. The background colour
							// sets the header liner background. A foreground colour sets the
							// colour of the column's links. With a background but no foreground, a
							// link colour rule is written only when acol is white.
							if (outp.attributes.GetFormatBackColor().Length>0 || outp.attributes.GetFormatForeColor().Length>0) {
								string col=outp.attributes.GetFormatBackColor();
								string hcol="";string acol="";
								Library.ColoursGet(d,col,out hcol,out acol);
								if (outp.attributes.GetFormatBackColor().Length>0) {
									if (hcol.Length>0) {
										cellFormatStyle+=" #yui-dt0-th-f"+fnum.ToString()+"-liner { background-color:"+hcol+";}\r\n";
									}
								}
								if (outp.attributes.GetFormatForeColor().Length>0) {
									Library.ColoursGet(d,outp.attributes.GetFormatForeColor(),out hcol,out acol);
									cellFormatStyle+="#yui-dt0-th-f"+fnum.ToString()+"-liner a[href=yui-dt0-href-f"+fnum.ToString()+"] { color:"+hcol+";}\r\n";
								} else { //check if background highlight is darker than white
									//This case is when theres a background color but no specific link foreground
									if (acol.Equals("#FFFFFF",StringComparison.OrdinalIgnoreCase)) {
										cellFormatStyle+=" #yui-dt0-th-f"+fnum.ToString()+"-liner a[href=yui-dt0-href-f"+fnum.ToString()+"] { color:"+acol+";}\r\n";
									}
								}
							}
						}
						// Closes this column's object; the stacked-header array, if any, stays
						// open for the next column.
						columns+="}\r\n";
						schame=schame.Replace("{_schamaOther}","");
					}
				}
			}// eof queryItem!=null
			// Closes a stacked-header group that is still open after the last column.
			if (headerStack.Length>0) columns+="]}\r\n";
			columns+="\r\n";
			schame+="\r\n";
			ret=ret.Replace("/*_obscureFList*/",headerStyle);
			ret=ret.Replace("/*_tableColumnStyling*/",cellFormatStyle);
			ret=ret.Replace("{_customSorterFunc}",sortFunctions);
			ret=ret.Replace("{_customFormaters}",formaters);
			ret=ret.Replace("{_columnDefs}",columns);
			ret=ret.Replace("{_schemaResponseFields}",schame);
			// The clear-repeating flag is true only outside lookup mode, when the query options
			// are active and clearRepeatingUpTo is above 0.
			if (d.qmode!=RestQueryDetails.QMode.Lookup && queryItem.OptionsActive() && queryItem.options.clearRepeatingUpTo>0) {
				ret=ret.Replace("{_cleareRepeatingColumns}","true");
			} else {
				ret=ret.Replace("{_cleareRepeatingColumns}","false");
			}
			// The touch flag is written as lower-case "true" or "false".
			ret=galrarix.Library.Strings.RegExReplaceText(ret,"/*_touchDevice*/",DeviceIsTouch().ToString().ToLower());
			// On Apple devices, and only when no custom HTML report code is set, a kendo mobile
			// application is started on document ready.
			if (DeviceIsApple() && d.customHtmlReportCode.Length==0) { //implement these choice for Native app wrap iFrame
				ret=ret.Replace("/*_kendoAppScroll*/","<script>\r\n"+
						"$(document).ready(function() {\r\n"+
						" new kendo.mobile.Application();\r\n"+
						" });\r\n"+
						"</script>\r\n");
			} else {
				ret=ret.Replace("/*_kendoAppScroll*/","");
			}

			// Generation of drill menu
			String drillMenus=Library.DrillThroughMenus(_core,d,false,false,ref ret);

			// The drill-through presence flag follows whether any menu text was generated.
			ret=ret.Replace("{_drillThroughMenus}",drillMenus); //array with array key menu and jscript onclick
			if (drillMenus.Length>0)
				ret=ret.Replace("{_drillThroughPresent}","true");
			else
				ret=ret.Replace("{_drillThroughPresent}","false");
			// When showContextMenu is given, both allowing and showing the menu follow IsYes. When
			// it is absent, the menu is allowed but not shown.
			string showMenu=Library.UrlParamValueGet("showContextMenu",d.postCollection,"",true);
			if (showMenu.Length>0) {
				ret=ret.Replace("{_contentMenuAllow}",galrarix.Library.Data.IsYes(showMenu).ToString().ToLower());
				ret=ret.Replace("{_contentMenuShow}",galrarix.Library.Data.IsYes(showMenu).ToString().ToLower());
			} else {
				ret=ret.Replace("{_contentMenuShow}","false");
				ret=ret.Replace("{_contentMenuAllow}","true");
			}

			// Builds the drill base on the Report endpoint. Any existing drillpid or drillid, and
			// everything after it, is cut off, since MidZ keeps only the text before the index.
			// Then drillpid with the current drill id is added. Example: "...&drillid=5&x=1" is
			// cut back to the text before "&drillid=".
			string drillBaseUrlBase=Library.RedirectBaseURL(d.baseURL,"Report","",false);
			if (drillBaseUrlBase.Contains("&drillpid=")) drillBaseUrlBase=galrarix.Library.Strings.MidZ(drillBaseUrlBase,0,drillBaseUrlBase.IndexOf("&drillpid="));
			if (drillBaseUrlBase.Contains("&drillid=")) drillBaseUrlBase=galrarix.Library.Strings.MidZ(drillBaseUrlBase,0,drillBaseUrlBase.IndexOf("&drillid="));
			drillBaseUrlBase=Library.RedirectBaseURL(drillBaseUrlBase,"","drillpid="+EncUrl(d.drillId.ToString()),false);


			ret=ret.Replace("{_drillThroughBaseUrl}",drillBaseUrlBase); //New support for server side replace of drill through
			ret=ret.Replace("{_baseUrl}",d.baseURL);
			ret=ret.Replace("{_urlRegisterPost}",Library.UrlRootGet()+"UrlRegisterPost");
			ret=ret.Replace("{_baseWithNounUrl}",Library.UrlRootStartOfParamsGet());
			ret=ret.Replace("{_userSessionID}",d.security.userSessionId);
			string url=Library.UrlRootGet();
			// Image URLs are left relative, with only the icode parameter prefix.
			ret=ret.Replace("{_imageUrl}","Image?icode=");

			// The grid loads its rows from the DataSource endpoint with no header row, with
			// totals, and with the row category column that feeds f0.
			string dataSrc=Library.RedirectBaseURL(d.baseURL,"DataSource"
						,"dheader=no&dtotals=yes&drowcat=yes",false);
			int rowLimit=0;
			// A row limit applies only when it is non-zero, the filter is not a top-percent
			// filter, and the mode is not lookup; otherwise 0 is written.
			if (d.publishItem.table.rowLimit!=0 && !d.publishItem.queryItem.filter.topPercent && d.qmode!=RestQueryDetails.QMode.Lookup) {
				rowLimit=d.publishItem.table.rowLimit;
				dataSrc=Library.RedirectBaseURL(dataSrc,"","drowlimit="+rowLimit.ToString(),false);
			}
			if (d.publishItem.table.refreshSeconds>0 || d.overrideRefreshSeconds>0) { //force slight url differences to get expected back from browser
				// Appends the current time as HHmmss, for example "&forceRefresh=143005", so the
				// URL differs between refreshes.
				dataSrc+="&forceRefresh="+String.Format("{0:HHmmss}",DateTime.Now);
			}
			ret=ret.Replace("{_dataSourceUrl}",dataSrc);
			ret=ret.Replace("{_rowLimit}",rowLimit.ToString());
			// A non-empty overrideShowHeader takes precedence over the table's showHeaderRow
			// setting, and both are inverted because the marker means hide.
			if (d.overrideShowHeader.Length>0) { //This doesnt suppress the headers if the user has query build custom header rows, inline with publish extract ux
				ret=ret.Replace("{_hideHeaderRow}",!galrarix.Library.Data.ValBool(d.overrideShowHeader)?"true":"false");
			} else {
				ret=ret.Replace("{_hideHeaderRow}",!d.publishItem.table.showHeaderRow?"true":"false");
			}
			// showRowSelect from the request takes precedence over the table's showTableRowSelect
			// when present.
			sPromptAreaFilter=Library.UrlParamValueGet("showRowSelect",d.postCollection,"",true);
			if (sPromptAreaFilter.Length>0) {
				ret=ret.Replace("{_showRowSelect}",galrarix.Library.Data.IsYes(sPromptAreaFilter)?"true":"false");
			} else {
				ret=ret.Replace("{_showRowSelect}",d.publishItem.table.showTableRowSelect?"true":"false");
			}
			// showRowHover defaults to "0", so hover highlighting is off unless the request asks
			// for it.
			sPromptAreaFilter=Library.UrlParamValueGet("showRowHover",d.postCollection,"0",true);
			ret=ret.Replace("{_showRowHover}",galrarix.Library.Data.IsYes(sPromptAreaFilter)?"true":"false");


			// The border markers are CSS comments, so any that are not filled here stay harmless
			// and each branch fills only what it changes.
			if (!d.publishItem.table.showTableBorder) {
				ret=ret.Replace("/*_hideTableBorders*/","border-style:none;");
				ret=ret.Replace("/*_hideTableFirstBorders*/","border-top-style:none;");
			}
			if (d.publishItem.table.showTableColumnBorder) {
				ret=ret.Replace("/*_showColumnInnerBorder*/","border-right: 1px solid #CBCBCB;");
			} else {
				if (d.publishItem.table.showTableColHeaderBorder) {
					ret=ret.Replace("/*_showColumnInnerBorder*/","border:transparent; border-style:solid;border-width:1px;");
				}
				ret=ret.Replace("/*_hideColumnBorders*/","border-style:none;");
			}
			if (d.publishItem.table.showTableColHeaderBorder) {
				ret=ret.Replace("/*_hideHeaderColumnBorders*/","");
			} else {
				ret=ret.Replace("/*_hideHeaderColumnBorders*/","border-style:none;");
			}
			if (d.publishItem.table.freezeHeaderRow) { // Examples and logic from  https://css-tricks.com/position-sticky-and-table-headers/  resolve the multiline vs single line header row variability
				ret=galrarix.Library.Strings.ReplaceFirst(ret,"/*_headerRowFreeze*/",
					"#tableContent  div.yui-dt-hd { position: sticky!important;top: 0;z-index: 1; }\r\n"+
					" #slGridScrollTop { position: sticky!important;top: 0;z-index: 1;}\r\n"+
					" #tableContent thead th {  position: sticky!important;top: 0;z-index: 1; }");
			} else {
				ret=galrarix.Library.Strings.ReplaceFirst(ret,"/*_headerRowFreeze*/","");
			}
			ret=ret.Replace("{_HideTotalRow}",false==true?"false":"false"); //row totals not currently active
			// Font sizes below 5 fall back to 11px.
			if (d.publishItem.table.fontSize>=5) {
				ret=ret.Replace("/*_fontSize*/",d.publishItem.table.fontSize.ToString()+"px;");
			} else {
				ret=ret.Replace("/*_fontSize*/","11px;");
			}

			// removePadding zeroes the title, table, body and bottom margins. The description
			// keeps 15px of top margin only when it is shown and not blank.
			if (d.publishItem.table.removePadding) {
				ret=ret.Replace("/*_titleMarginTop*/","margin-top:0px;");
				ret=ret.Replace("/*_tableMarginTop*/","margin-top:0px;");
				if (d.publishItem.table.scrollHorz) {
					ret=ret.Replace("/*_tableMarginBottom*/","margin-bottom:0px;");
				}
				if (d.publishItem.table.showDescription && d.publishItem.description.Trim().Length>0) {
					ret=ret.Replace("/*_descriptionMarginTop*/","margin-top:15px;");
				} else {
					ret=ret.Replace("/*_descriptionMarginTop*/","margin-top:0px;");
				}
				ret=ret.Replace("/*_mainBodyMarginLeft*/","margin-left:0px;");
				ret=ret.Replace("/*_mainBodyMarginRight*/","margin-right:0px;");
				ret=ret.Replace("/*_pagingMarginTop*/","padding-top:5px;");
				ret=ret.Replace("/*_tableMarginBottom*/","margin-bottom:0px;");
			} else {
				ret=ret.Replace("/*_titleMarginTop*/","margin-top:5px;");
				ret=ret.Replace("/*_descriptionMarginTop*/","margin-top:20px;");
				ret=ret.Replace("/*_descriptionMarginBottom*/","margin-bottom:-2px;");
				ret=ret.Replace("/*_mainBodyMarginLeft*/","margin-left:5px;");
				ret=ret.Replace("/*_mainBodyMarginRight*/","margin-right:5px;");
			}
			// Centre or right alignment rewrites every "contentAlignLeft" value in the page,
			// including the lookup prompt div built above. display:flex is added only when
			// horizontal scrolling is off; left alignment leaves both markers untouched.
			switch (d.publishItem.table.alignContent) {
				case FormatText.Alignment.Center:
					ret=ret.Replace("\"contentAlignLeft\"","\"contentAlignCenter\"");
					ret=ret.Replace("/*_displayFlex*/",d.publishItem.table.scrollHorz?"":"display:flex;");
					break;
				case FormatText.Alignment.Right:
					ret=ret.Replace("\"contentAlignLeft\"","\"contentAlignRight\"");
					ret=ret.Replace("/*_displayFlex*/",d.publishItem.table.scrollHorz?"":"display:flex;");
					break;
				case FormatText.Alignment.Left:
					break;
			}
			// Width comes from tableWidth or the table width. 3000 or more means 100%. A drill
			// with overflow=hidden gets no width rule. Otherwise, with padding kept, 10 is
			// subtracted with a floor of 1: 800 gives 790px and 5 gives 1px.
			int xwidth=galrarix.Library.Data.ValInt(Library.UrlParamValueGet("tableWidth",d.postCollection,d.publishItem.table.width.ToString(),true).Replace("px",""));
			if (xwidth>0) { //handle inset board mode not to push beyond grid
				if (xwidth>=3000) { //test works for ifame or drill below
					ret=ret.Replace("/*_tableWidth*/",".yui-dt table { width:100%;}");
				} else if(d.drillId.Length>0 && Library.UrlParamValueGet("overflow",d.postCollection,"",true)=="hidden") {
					ret=ret.Replace("/*_tableWidth*/","");
				} else { //Do not exceed mobile window boundaries where might be left aligned with scroll
					if (d.publishItem.table.removePadding==false) {
						xwidth=xwidth-10;
						if (xwidth<1) xwidth=1; //force min at 1 so do not default
					}
					ret=ret.Replace("/*_tableWidth*/",".yui-dt table { width:"+xwidth.ToString()+"px;}"); 
				}
			} else {
				ret=ret.Replace("/*_tableWidth*/","");
			}

			// tableHorz set to yes floats every grid element inline, so rows and cells flow side
			// by side.
			string tableHorz=Library.UrlParamValueGet("tableHorz",d.postCollection,"",true);
			if (tableHorz.Length>0 && galrarix.Library.Data.IsYes(tableHorz)) {
				ret=ret.Replace("/*_tableHorz*/",".yui-dt-resizer {float: left;display:inline; } .yui-dt-liner  {float: left;display:inline; } .yui-dt-label  {float: left;display:inline; } .yui-dt-loading {float: left;display:inline; } .yui-dt-liner {float: left;display:inline; } .yui-skin-sam .yui-dt tr  {float: left;display:inline; } .yui-skin-sam .yui-dt td  {float: left;display:inline; } .yui-skin-sam .yui-dt th  {float: left;display:inline; } .yui-skin-sam .yui-dt table  {float: left;display:inline; } .yui-skin-sam .yui-dt thead  {float: left;display:inline; } .yui-dt-data {float: left;display:inline; } ");
			} else {
				ret=ret.Replace("/*_tableHorz*/","");
			}

			// Repeated here because the earlier reset only runs when horizontal scrolling is on,
			// while the margin marker below is always filled.
			if (d.publishItem.report.DefaultTypeIsFilterPane(null,false)) { /*Supress report margin correction for filter pane widgets*/
				d.publishItem.table.marginWidth=0;
			}
			// A tableMarginWidth request value takes precedence over the table setting; a negative
			// result writes 0px.
			xwidth=galrarix.Library.Data.ValInt(Library.UrlParamValueGet("tableMarginWidth",d.postCollection,d.publishItem.table.marginWidth.ToString(),true).Replace("px",""));
			if (xwidth>=0) {
				ret=ret.Replace("/*_tableMarginWidth*/",xwidth.ToString()+"px");
			} else {
				ret=ret.Replace("/*_tableMarginWidth*/","0px");
			}

			// For these language prefixes, for example "de-DE", the template's number format is
			// switched to a "," decimal separator and a "." thousands separator. This only takes
			// effect where the template contains exactly these literals.
			if (d.languageCode.StartsWith("es") || d.languageCode.StartsWith("pt") || d.languageCode.StartsWith("it") || d.languageCode.StartsWith("fr") || d.languageCode.StartsWith("de") || d.languageCode.StartsWith("da")) {
				ret=ret.Replace("decimalSeparator:\".\"","decimalSeparator:\",\"");
				ret=ret.Replace("thousandsSeparator:\",\"","thousandsSeparator:\".\"");
			}
			// The PDF menu entry uses the page-designer action when the designer is active or
			// enabled. Otherwise it uses the plain PDF action when _princeXmlActive is set. If
			// neither applies, no entry is added.
			if (galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuSaveAsPDF","true",true))) {
				if (d.publishItem.pageDesigner.Active()) {
					ret=ret.Replace("/*_menuPDF*/",", { text:\"PDF\",id:\"_saveAsPagePDF\",classname: \"menuSaveAsPDF\"}");
				} else if (Library._princeXmlActive && !d.publishItem.pageDesigner.enable) {
					ret=ret.Replace("/*_menuPDF*/",", { text:\"PDF\",id:\"_saveAsPDF\",classname: \"menuSaveAsPDF\"}");
				} else if (d.publishItem.pageDesigner.enable) {
					ret=ret.Replace("/*_menuPDF*/",", { text:\"PDF\",id:\"_saveAsPagePDF\",classname: \"menuSaveAsPDF\"}");
				} else if (Library._princeXmlActive) {
					ret=ret.Replace("/*_menuPDF*/",", { text:\"PDF\",id:\"_saveAsPDF\",classname: \"menuSaveAsPDF\"}");
				} else {
					ret=ret.Replace("/*_menuPDF*/","");
				}
			} else {
				ret=ret.Replace("/*_menuPDF*/",""); //No pdf destination to any degree in this case
			}
			if (d.publishItem.table.removePadding) {
				ret=ret.Replace("{_bottomPadding}","");
			} else {
				ret=ret.Replace("{_bottomPadding}","style='padding-bottom:5px;'");
			}
			// Table default grid 
			Library.TableColoursSet(d,ref ret,false,false);
			//FontFace
			Library.CustomCssFont(d.publishItem.customFont,ref ret,false,true,false);



			// Custom table CSS is resolved from the request, the query code and the publish item's
			// own style settings.
			ret=ret.Replace("/*_customCSS*/",Library.CustomCssIncludeCheck (Library.CustomCssCategory.Table,d.postCollection,d.queryCode,d.publishItem.customHtmlStyleEnabled,d.publishItem.customHtmlStyle));

			/*theming*/
			if (ret.Contains("<ResourceImport=") && d.publishItem!=null && d.publishItem.queryItem!=null && d.publishItem.queryItem.details!=null) {
				// When the page contains ResourceImport tags, the query's product resolves them in
				// place. A reported failure returns an error page naming the query, while any
				// exception is ignored and rendering continues.
				try {
					galrarix.Query.Command.Objects.MainDetails dd=d.publishItem.queryItem.details as galrarix.Query.Command.Objects.MainDetails;
					string msg3="";
					if (dd is object && dd.product is object && !dd.product.ResourceImportResolve(ref ret,out msg3,false)) return MessageError("Table Grid: "+d.queryCode,msg3);
				} catch { 
				}
			}
			// Runs after all substitutions, so language keys inside inserted fragments are
			// resolved too.
			Library.LanguageKeysResolve(ref ret,_core.localization,d.languageCode);
			Library.ResourceRedirect(ref ret);

			return WebPageConvertToStream(ret);
	}
	} 
	catch ( System.Exception ex ) {
		// Any exception thrown while building the page becomes an error page that names the query
		// code and the exception message.
		return MessageError("Error occurred during Table get of Query="+d.queryCode+" "+ex.Message,"");
	}
}//eof

}
}
