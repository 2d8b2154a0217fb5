/*
 * Finds which published items and dashboard pages refer to a given item code and which ones that
 * item refers to, and can rewrite those references to a new code during a rename. RelatedGet
 * drives the scan. It first looks for references to the target in every other item's page designer
 * texts, queries, layouts and dataset text, and in every dashboard tile. It then looks at what the
 * target itself refers to. _RelatedQuery recurses through drill-downs and unions,
 * RelatedAdjustReportReference tests or rewrites one string, and the _RelatedItemAdd overloads
 * append rows to a shared ColumnList. A null new code leaves every reference unchanged.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Query.Publish
{
  public partial class List
  {
	//---------------------------------------------------------------------------------
	// _RelatedItemAdd
	//---------------------------------------------------------------------------------
	/// <summary>
	/// _RelatedItemAdd
	/// </summary>
	/// <param name="clist"></param>
	/// <param name="typeIs"></param>
	/// <param name="category"></param>
	/// <param name="uniqueCode"></param>
	private void _RelatedItemAdd(galrarix.Query.Data.ColumnList clist, string typeIs, string category, string uniqueCode)
	{
	  // Matches the trimmed code against each item's codeUnique, ignoring case, and adds one row
	  // for the first match only. Unlike the other overloads it does not look for an existing
	  // equal row. Nothing is added when no item matches.
	  galrarix.Query.Data.ColumnItem cItem = new Data.ColumnItem();
	  for (int i = 0; i < this.items.Count; i++)
	  {	
		if (this.items[i].codeUnique.Equals(uniqueCode.Trim(), StringComparison.OrdinalIgnoreCase))
		{
		  cItem.caption = this.items[i].title;
		  cItem.uniqueCode = this.items[i].codeUnique;
		  cItem.group = typeIs;
		  cItem.header = category;
		  clist.Add(cItem);	
		  break;	
		}
	  }
	}

	//---------------------------------------------------------------------------------
	// _RelatedItemAdd
	//---------------------------------------------------------------------------------
	/// <summary>
	/// _RelatedItemAdd
	/// </summary>
	/// <param name="clist"></param>
	/// <param name="typeIs"></param>
	/// <param name="category"></param>
	/// <param name="pi"></param>
	private void _RelatedItemAdd(galrarix.Query.Data.ColumnList clist, string typeIs, string category, Item pi)
	{
	  // Builds the row from the item first, then adds it only if no existing row has the same
	  // uniqueCode, group and header, compared case-sensitively. Callers invoke this once per
	  // matching field, so an item that refers to the target from both a link base and its
	  // parameters still yields a single Parent/Link row.
	  galrarix.Query.Data.ColumnItem cItem = new Data.ColumnItem();
	  cItem.caption = pi.title;
	  cItem.uniqueCode = pi.codeUnique;
	  cItem.group = typeIs;
	  cItem.header = category;
	  bool bFound = false;
	  foreach (galrarix.Query.Data.ColumnItem ci in clist.items)
	  {
	    if (ci.uniqueCode.Equals(pi.codeUnique) && ci.group.Equals(typeIs) && ci.header.Equals(category))
		{
		  bFound = true;
		  break;
		}
	  }
	  if (!bFound)
      {
	    clist.Add(cItem);
	  }
	}
	
	//---------------------------------------------------------------------------------
	// _RelatedItemAdd
	//---------------------------------------------------------------------------------
	/// <summary>
	/// _RelatedItemAdd
	/// </summary>
	/// <param name="clist"></param>
	/// <param name="typeIs"></param>
	/// <param name="category"></param>
	/// <param name="pi"></param>
	private void _RelatedItemAdd(galrarix.Query.Data.ColumnList clist, string typeIs, string category, galrarix.Schema.Dash.PageItem pi)
	{
	  // Same de-duplicating add as the Item overload, but the caption and code come from a
	  // dashboard page, so page hits and item hits share one result list.
	  galrarix.Query.Data.ColumnItem cItem = new Data.ColumnItem();
	  cItem.caption = pi.title;
	  cItem.uniqueCode = pi.codeUnique;
	  cItem.group = typeIs;
	  cItem.header = category;
	  bool bFound = false;
	  foreach (galrarix.Query.Data.ColumnItem ci in clist.items)
	  {
	    if (ci.uniqueCode.Equals(pi.codeUnique) && ci.group.Equals(typeIs) && ci.header.Equals(category))
		{
		  bFound = true;
		  break;
		}
	  }
	  if (!bFound)
      {
	    clist.Add(cItem);
	  }
	}	

	//---------------------------------------------------------------------------------
	// _RelatedQuery
	//---------------------------------------------------------------------------------
	/// <summary>
	/// _RelatedQuery
	/// </summary>
	/// <param name="clist"></param>
	/// <param name="queryItem"></param>
	/// <param name="mode"></param>
	/// <param name="targetUniqueCode"></param>
	public void _RelatedQuery(galrarix.Query.Data.ColumnList clist, galrarix.Query.Publish.Item pi
	                                                        , galrarix.Query.Command.Item queryItem
															, string mode
															, string targetUniqueCode
															, string oldUniqueCode
															, string newUniqueCode
															, ref int depth)
	{
	  // Walks one query and, through recursion, its drill-down and union sub-queries, testing link
	  // and expression strings against the target. mode becomes the row group and the category
	  // records where the hit was found. depth is shared by reference across the whole RelatedGet
	  // pass. It is raised on entry and lowered on exit, so it counts the current nesting, and the
	  // guard stops descent beyond eleven levels.
	  if (queryItem == null) return;
	  if (depth > 10) return;
	  depth++;
	  // if no targetUniqueCode present then skip scan.
	  if (queryItem != null && queryItem.ToString().Contains(targetUniqueCode))
	  {
		// check Drills;
		if (queryItem.drill != null && galrarix.Library.Serialize.XmlStringWrite(queryItem.drill).Contains(targetUniqueCode))
		{
		  // The serialized drill block is tested first, so a query whose drills never mention the
		  // target skips this loop. Each drill item is then serialized again so that only the
		  // matching ones are examined.
		  foreach (galrarix.Query.Command.DrillItem di in queryItem.drill.items)
		  {
			if (galrarix.Library.Serialize.XmlStringWrite(di).Contains(targetUniqueCode))
			{
			  // Link drills hold the reference in URL text, which is tested and possibly rewritten
			  // in place. Any other drill carries a sub-query, which is scanned recursively with
			  // the same pi, so hits are credited to the top-level item.
			  if (di.contentType == Command.DrillItem.ContentType.Link)
			  {
				// Both URL parts are checked independently; when both match, the duplicate check
				// drops the second add. isDashPage is false here, so any string that mentions
				// DashPage is left alone.
				if (this.RelatedAdjustReportReference(ref di.linkUrlBase, targetUniqueCode, oldUniqueCode, newUniqueCode, false,false)) _RelatedItemAdd(clist, mode, "Link", pi);
				if (this.RelatedAdjustReportReference(ref di.linkUrlParams, targetUniqueCode, oldUniqueCode, newUniqueCode, false, false)) _RelatedItemAdd(clist, mode, "Link", pi);
			  }
			  else
			  {
				_RelatedQuery(clist, pi, di.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
			  }
			}
		  }
		}
		// check Expressions
		if (queryItem.output != null && galrarix.Library.Serialize.XmlStringWrite(queryItem.output).Contains(targetUniqueCode))
		{
		  // quoteMode is true for expressions, so besides the query= forms a bare quoted code such
		  // as "Sales.Q1" or =Sales.Q1" also counts as a reference.
		  foreach (galrarix.Query.Command.OutputItem oi in queryItem.output.items)
		  {
		    if (oi.expression != null)
            {
			  if (this.RelatedAdjustReportReference(ref oi.expression.buffer, targetUniqueCode,oldUniqueCode,newUniqueCode,true, false)) _RelatedItemAdd(clist, mode, "Expression", pi);
			}
		  }
		}
		// check Unions
		if (queryItem.union != null && queryItem.union.Active() && galrarix.Library.Serialize.XmlStringWrite(queryItem.union).Contains(targetUniqueCode))
		{
		  // Unions are followed only when Active() returns true, and each union sub-query is
		  // entered only if its own text mentions the target.
		  foreach (galrarix.Query.Command.UnionItem ui in queryItem.union.items)
		  {
			if(ui.queryItem != null	&& ui.queryItem.ToString().Contains(targetUniqueCode))
		    {
			  _RelatedQuery(clist, pi, ui.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
		    }
		  }   
		}
	  }
	  // Restores the caller's depth so that sibling drills and unions start from the same level.
	  depth--;
	}

	//---------------------------------------------------------------------------------
	// _RelatedQuery
	//---------------------------------------------------------------------------------
	/// <summary>
	/// _RelatedQuery
	/// </summary>
	/// <param name="clist"></param>
	/// <param name="queryItem"></param>
	/// <param name="mode"></param>
	/// <param name="targetUniqueCode"></param>
	public void _RelatedQuery(galrarix.Query.Data.ColumnList clist, galrarix.Schema.Dash.PageItem pi
	                                                        , galrarix.Query.Command.Item queryItem
															, string mode
															, string targetUniqueCode
															, string oldUniqueCode
															, string newUniqueCode
															, ref int depth)
	{
	  // Dashboard-page variant of the walk above, with the same drill, expression and union
	  // checks. Every hit is filed under the Dashboard category. The rewriter is told it is on a
	  // dash page, so DashPage URLs are not skipped, and nesting may go five levels deeper.
	  if (queryItem == null) return;
	  if (depth > 15) return;
	  depth++;
	  // if no targetUniqueCode present then skip scan.
	  if (queryItem != null && queryItem.ToString().Contains(targetUniqueCode))
	  {
		// check Drills;
		if (queryItem.drill != null && galrarix.Library.Serialize.XmlStringWrite(queryItem.drill).Contains(targetUniqueCode))
		{
		  foreach (galrarix.Query.Command.DrillItem di in queryItem.drill.items)
		  {
		    string buf = galrarix.Library.Serialize.XmlStringWrite(di);
			// Here a drill is also examined when it mentions the old code, not only the target.
			if (buf.Contains(targetUniqueCode)||buf.Contains(oldUniqueCode))
			{
			  if (di.contentType == Command.DrillItem.ContentType.Link)
			  {
				if (this.RelatedAdjustReportReference(ref di.linkUrlBase, targetUniqueCode, oldUniqueCode, newUniqueCode, false,true)) _RelatedItemAdd(clist, mode, "Dashboard", pi);
				if (this.RelatedAdjustReportReference(ref di.linkUrlParams, targetUniqueCode, oldUniqueCode, newUniqueCode, false, true)) _RelatedItemAdd(clist, mode, "Dashboard", pi);
			  }
			  else
			  {
				_RelatedQuery(clist, pi, di.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
			  }
			}
		  }
		}
		// check Expressions
		if (queryItem.output != null && galrarix.Library.Serialize.XmlStringWrite(queryItem.output).Contains(targetUniqueCode))
		{
		  foreach (galrarix.Query.Command.OutputItem oi in queryItem.output.items)
		  {
		    if (oi.expression != null)
            {
			  if (this.RelatedAdjustReportReference(ref oi.expression.buffer, targetUniqueCode,oldUniqueCode,newUniqueCode,true, true)) _RelatedItemAdd(clist, mode, "Dashboard", pi);
			}
		  }
		}
		// check Unions
		if (queryItem.union != null && queryItem.union.Active())
		{
		  string buf = galrarix.Library.Serialize.XmlStringWrite(queryItem.union);
		  // Unions are entered when they mention the target or, during a rename, the new code; the
		  // null test keeps Contains from being handed a null argument, which would throw.
		  if (buf.Contains(targetUniqueCode)||(newUniqueCode != null && buf.Contains(newUniqueCode)))
		  {
		    foreach (galrarix.Query.Command.UnionItem ui in queryItem.union.items)
		    {
			  if(ui.queryItem != null)
			  {
			    string buf2 = ui.queryItem.ToString();
			    if(buf2.Contains(targetUniqueCode)|| (newUniqueCode != null && buf2.Contains(newUniqueCode)))
		        {
			      _RelatedQuery(clist, pi, ui.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
		        }
			  }
		    }   
		  }
		}
	  }
	  depth--;
	}	
	
	//---------------------------------------------------------------------------------
	// RelatedAdjustReportReference
	//---------------------------------------------------------------------------------
	/// <summary>
	/// RelatedAdjustReportReference
	/// </summary>
	/// <param name="buffer"></param>
	/// <param name="targetUniqueCode"></param>
	/// <param name="oldUniqueCode"></param>
	public bool RelatedAdjustReportReference(ref string buffer, string targetUniqueCode, string oldUniqueCode, string newUniqueCode, bool quoteMode, bool isDashPage)
	{
	  // Tests whether one string refers to a report code and, when a new code is given, rewrites
	  // that reference in place and returns true. The recognized forms are query=CODE&,
	  // query=CODE", a trailing query=CODE and, in quoteMode only, "CODE" and =CODE". A null
	  // buffer returns false.
	  if (buffer == null) return false;
	  // The code searched for first is oldUniqueCode during a rename and targetUniqueCode
	  // otherwise.
	  string buf = oldUniqueCode;
	  if (newUniqueCode == null) buf = targetUniqueCode;
	  
	  // Unless the caller is working on a dashboard page, strings naming DashPage are never
	  // counted or changed.
	  if (isDashPage == false && buffer.Contains("DashPage")) return false;
	  // Rename example with old code Sales.Q1 and new code Sales.Q2: "run?query=Sales.Q1&p=1"
	  // becomes "run?query=Sales.Q2&p=1" and true is returned. Every occurrence of the pattern is
	  // replaced, not only the first.
	  if (buffer.Contains("query=" + buf + "&"))
	  {
	    if (newUniqueCode == null)
		{
		  // Without a new code, a match counts at once only when the target is the original code;
		  // otherwise control falls through to the target checks at the end.
		  if (targetUniqueCode.Equals(oldUniqueCode)) return true;
		}
		else
		{
		  buffer = buffer.Replace("query=" + buf + "&", "query=" + newUniqueCode + "&");
		  return true;
		}
	  }
	  
	 	  
	  if (buffer.Contains("query=" + buf + "\""))
	  {
	    if (newUniqueCode == null)
		{
		  if (targetUniqueCode.Equals(oldUniqueCode)) return true;
		}
		else
		{
		  buffer = buffer.Replace("query=" + buf + "\"", "query=" + newUniqueCode + "\"");
		  return true;
		}
	  }

	  // Only the code after query= is swapped. For "run?query=A" with new code B, the last
	  // buf.Length characters are cut and B is appended, giving "run?query=B".
	  if (buffer.EndsWith("query=" + buf + ""))
	  {
	    if (newUniqueCode == null)
		{
		  if (targetUniqueCode.Equals(oldUniqueCode)) return true;
		}
		else
		{
		  buffer = buffer.Substring(0, buffer.Length - buf.Length) + newUniqueCode;
		  return true;
		}
	  }
	  
	  // The bare quoted forms are only considered when the caller asked for quoteMode, which only
	  // the expression checks do.
	  if (quoteMode)
	  {
	    if (buffer.Contains("\"" + buf + "\""))
	    {
	      if (newUniqueCode == null)
		  {
		    if (targetUniqueCode.Equals(oldUniqueCode)) return true;
		  }
		  else
		  {
		    buffer = buffer.Replace("\"" + buf + "\"", "\"" + newUniqueCode + "\"");
		    return true;
		  }
	    }
		if (buffer.Contains("=" + buf + "\""))
	    {
	      if (newUniqueCode == null)
		  {
		    if (targetUniqueCode.Equals(oldUniqueCode)) return true;
		  }
		  else
		  {
		    buffer = buffer.Replace("=" + buf + "\"", "=" + newUniqueCode + "\"");
		    return true;
		  }
	    }
	  }
	  // we did not update it because target is the same as our old unique code.
	  // if so we return false so no further more we try on this buffer.
	  if (targetUniqueCode.Equals(oldUniqueCode)) return false;
	  // check again seeing if the buffer has the new unique code
	  buf = targetUniqueCode;
	  // Reached when target and old differ, as in RelatedGet's child scan, where the target is
	  // replaced by each other item's code. The same patterns are tested for the target, and a hit
	  // returns true without changing buffer.
	  if (buffer.Contains("query=" + buf + "&")) return true;
	  if (buffer.Contains("query=" + buf + "\"")) return true;
	  if (buffer.EndsWith("query=" + buf + "")) return true;
	  if (quoteMode)
	  {
	    if (buffer.Contains("\"" + buf + "\"")) return true;
		if (buffer.Contains("=" + buf + "\"")) return true;
	  }
	  // No recognized form matched, so the string is neither a reference nor changed.
	  return false;
	}  
	
    //---------------------------------------------------------------------------------
	// RelatedGet
	//---------------------------------------------------------------------------------
	/// <summary>
	/// RelatedGet
	/// </summary>
	/// <param name="targetUniqueCode"></param>
	/// <returns></returns>
	public Query.Data.ColumnList RelatedGet(string targetUniqueCode,galrarix.Schema.Dash.PageList pageList)
	{
	  // Lookup only: with no new code nothing is rewritten.
	  return RelatedGet(targetUniqueCode, null, pageList);
	}
	
	//---------------------------------------------------------------------------------
	// RelatedGet
	//---------------------------------------------------------------------------------
	/// <summary>
	/// RelatedGet
	/// </summary>
	/// <param name="targetUniqueCode"></param>
	/// <param name="newUniqueCode">only valid for Rename</param>
	/// <returns></returns>
	public galrarix.Query.Data.ColumnList RelatedGet(string targetUniqueCode,string newUniqueCode, galrarix.Schema.Dash.PageList pageList)
	{
	  // Returns rows describing how targetUniqueCode is linked. Parent rows are items, pages and
	  // dashboard tiles that refer to it. Child rows are what the target item itself refers to.
	  // When newUniqueCode is set, every Parent reference found is also rewritten to the new code
	  // in the loaded objects.
	  galrarix.Query.Data.ColumnList clist = new Data.ColumnList();
	  galrarix.Query.Data.ColumnItem cItem = new Data.ColumnItem();
	  galrarix.Query.Publish.Item targetItem = null;
	  // oldUniqueCode keeps the original target because targetUniqueCode is reused as a loop
	  // variable in the child scan below.
	  string oldUniqueCode = targetUniqueCode;
	  // A single depth counter is shared by every _RelatedQuery call of this pass.
	  int depth=0;
	  string buffer="";

	  // find target
	  foreach(Item pi in this.items)
	  {
		// The target is matched case-sensitively; if no item matches, the Child half below is
		// skipped and only references to the code are reported.
		if (pi.codeUnique.Equals(targetUniqueCode)) { targetItem = pi; }
		else
		{
		  // check if it's a page hosting the target report.
		  if (pi.pageDesigner.buffer != null && pi.pageDesigner.buffer.Length != 0)
		  {
			// BufferGet fills details from the stored buffer. After an rdlBuffer is changed,
			// BufferSet must run so that the edit reaches the stored buffer.
			pi.pageDesigner.BufferGet();
			if (pi.pageDesigner.details.rdlBuffer.Contains("<ReportName>" + targetUniqueCode + "</ReportName>"))
			{
			  if (newUniqueCode != null) pi.pageDesigner.details.rdlBuffer = pi.pageDesigner.details.rdlBuffer.Replace("<ReportName>" + targetUniqueCode + "</ReportName>", "<ReportName>" + newUniqueCode + "</ReportName>");
			  this._RelatedItemAdd(clist, "Parent", "Page", pi);
			  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			}
			// Also catches a report named by file path, where the ReportName ends in \CODE.rdlx
			// instead of holding the bare code.
			if (pi.pageDesigner.details.rdlBuffer.Contains("\\" + targetUniqueCode + ".rdlx</ReportName>"))
			{
			  if (newUniqueCode != null) pi.pageDesigner.details.rdlBuffer = pi.pageDesigner.details.rdlBuffer.Replace("\\" + targetUniqueCode + ".rdlx</ReportName>", "\\" + newUniqueCode + ".rdlx</ReportName>");
			  this._RelatedItemAdd(clist, "Parent", "Page", pi);
			  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			}
			// Template items carry their own RDL text and are checked with the same two patterns,
			// each credited to the hosting item.
			if (pi.pageDesigner.details.templateItems != null && pi.pageDesigner.details.templateItems.Count > 0)
			{
			  foreach (PageDesignerTemplateItem tItem in pi.pageDesigner.details.templateItems)
			  {
			    if (tItem.rdlBuffer.Contains("<ReportName>" + targetUniqueCode + "</ReportName>"))
			    {
				  if (newUniqueCode != null) tItem.rdlBuffer = tItem.rdlBuffer.Replace("<ReportName>" + targetUniqueCode + "</ReportName>", "<ReportName>" + newUniqueCode + "</ReportName>");
				  this._RelatedItemAdd(clist, "Parent", "Page", pi);
				  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			    }
			    if (tItem.rdlBuffer.Contains("\\" + targetUniqueCode + ".rdlx</ReportName>"))
			    {
				  if (newUniqueCode != null) tItem.rdlBuffer = tItem.rdlBuffer.Replace("\\" + targetUniqueCode + ".rdlx</ReportName>", "\\" + newUniqueCode + ".rdlx</ReportName>");
				  this._RelatedItemAdd(clist, "Parent", "Page", pi);
				  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			    }
			  }
			}
		  }
	  
		  // normal scan
		  buffer = galrarix.Library.Serialize.XmlStringWrite(pi);
		  // The whole serialized item is searched first, so items that never mention the code are
		  // skipped cheaply.
		  if (buffer.Contains(targetUniqueCode))
		  {
		    // scan queries
		    this._RelatedQuery(clist, pi, pi.queryItem, "Parent", targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
		    // scan layouts
		    if (pi.layout != null && galrarix.Library.Serialize.XmlStringWrite(pi.layout).Contains(targetUniqueCode))
		    {
		      foreach (LayoutItem li in pi.layout.items)
		      {
		        // Report layout sources match the code ignoring case; other sources go through the
		        // reference rewriter.
		        if (li.sourceType == LayoutItem.SourceType.Report && li.source.Equals(targetUniqueCode, StringComparison.OrdinalIgnoreCase))
		        {
				  // Report-type sources hold just the code, so a rename assigns the new code
				  // outright.
				  if (newUniqueCode != null) { li.source = newUniqueCode; }
				  _RelatedItemAdd(clist, "Parent", "Layout", pi);
			    }
			    else if (li.sourceType == LayoutItem.SourceType.Other)
			    {
				  if (li.source.Contains(targetUniqueCode) || (li.args != null && li.args.Contains(targetUniqueCode)))
				  {
				    if (this.RelatedAdjustReportReference(ref li.source, targetUniqueCode, oldUniqueCode, newUniqueCode, false, false)) _RelatedItemAdd(clist, "Parent", "Layout", pi);
				    if (this.RelatedAdjustReportReference(ref li.args, targetUniqueCode, oldUniqueCode, newUniqueCode, false, false)) _RelatedItemAdd(clist, "Parent", "Layout", pi);
				  }
			    }
		      }
		    }
			// scan dataset
			if (pi.queryItem != null && pi.queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) && pi.queryItem.tableCode.Equals("DataSet"))
			{
			  // A System DataSet query keeps its text in the /DataSet_Text filter value. Any
			  // failure while reading or updating it is swallowed so that the rest of the scan
			  // still runs.
			  try
			  {
				string dataSet = pi.queryItem.filter.FindCodePathValue("/DataSet_Text", 0, 0, "");
				if (dataSet.Contains("query=" + targetUniqueCode + "&") || dataSet.Contains("query=" + targetUniqueCode + "\""))
				{
				  // The rewritten text is stored back into the filter only when renaming; without
				  // a new code the item is only recorded.
				  dataSet = dataSet.Replace("query=" + targetUniqueCode + "&", "query=" + newUniqueCode + "&");
				  dataSet = dataSet.Replace("query=" + targetUniqueCode + "\"", "query=" + newUniqueCode + "\"");
				  Command.FilterItem fItem;
				  if (pi.queryItem.filter.FindCodePath("/DataSet_Text", out fItem))
				  {
					if (newUniqueCode != null) fItem.items[0].value = dataSet;
					this._RelatedItemAdd(clist, "Parent", "Dataset", pi);
				  }
				}
			  }
			  catch
			  {
			  }
			}
		  }
		}
	  }
	  // scan dashPages
	  if (pageList != null)
	  {
	    // Each dashboard page is serialized and tested before its tiles are, and each tile is
	    // tested before its four URL fields are passed to the rewriter in dash-page mode.
	    foreach (galrarix.Schema.Dash.PageItem dpi in pageList.items)
		{
		  if (galrarix.Library.Serialize.XmlStringWrite(dpi).Contains(targetUniqueCode))
		  {
		    foreach (galrarix.Schema.Dash.TileItem ti in dpi.items)
		    {
		      if (galrarix.Library.Serialize.XmlStringWrite(ti).Contains(targetUniqueCode))
		      {
			    if (ti.content != null)
			    {
			      if (this.RelatedAdjustReportReference(ref ti.content.url, targetUniqueCode, oldUniqueCode, newUniqueCode, false, true)) _RelatedItemAdd(clist, "Parent", "Dashboard", dpi);
			      if (this.RelatedAdjustReportReference(ref ti.content.urlParams, targetUniqueCode, oldUniqueCode, newUniqueCode, false, true)) _RelatedItemAdd(clist, "Parent", "Dashboard", dpi);
			      if (this.RelatedAdjustReportReference(ref ti.content.urlExpanded, targetUniqueCode, oldUniqueCode, newUniqueCode, false, true)) _RelatedItemAdd(clist, "Parent", "Dashboard", dpi);
			      if (this.RelatedAdjustReportReference(ref ti.content.urlExpandedParms, targetUniqueCode, oldUniqueCode, newUniqueCode, false, true)) _RelatedItemAdd(clist, "Parent", "Dashboard", dpi);
				}
			  }
			}
		  }
		}
	  }

	  // The Child half runs only when the target item exists, and looks at what that item refers
	  // to.
	  if (targetItem != null)
	  {
	    // scan for menu references
	    buffer = galrarix.Library.Serialize.XmlStringWrite(targetItem);
		string fbuffer="";
		// Menu references: every query= code in the target's dataset text that names an existing
		// item becomes a Child/Menu row.
		if (targetItem.queryItem != null  && targetItem.queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) && targetItem.queryItem.tableCode.Equals("DataSet"))
		{
			try
			{
				string dataSet = targetItem.queryItem.filter.FindCodePathValue("/DataSet_Text", 0, 0, "");
				if (dataSet.Contains("query="))
				{
				  string fname;
				  string temp;
				  string alreadyProccessedCodes="";
				  // Each pass extracts one query= block and overwrites it in dataSet with a
				  // placeholder, so the next FindBlock call finds the next one. The loop ends when
				  // none is left, with 10000 passes as a hard limit.
				  for (int pass = 1; pass < 10000; pass++)
				  {
				    bool found = false;
				    if (galrarix.Library.Strings.FindBlock("query=", "\"", ref dataSet, out fname, out temp))
				    {
					  found = true;
					  dataSet = dataSet.Replace(fname,"XXXXXXXXXX");
				      string fbuffer2 = temp;
				      // The code is cut at the first & and then at the first quote, so
				      // "Sales.Q1&x=1" yields Sales.Q1.
				      if (fbuffer2.Contains("&"))
				      {
					    fbuffer2=galrarix.Library.Strings.MidZ(fbuffer2,0,fbuffer2.IndexOf("&"));
				      }
				      if (fbuffer2.Contains("\""))
				      {
					    fbuffer2=galrarix.Library.Strings.MidZ(fbuffer2,0,fbuffer2.IndexOf("\""));
				      }
					  fbuffer2 = fbuffer2.Trim();
				      foreach (Item qi in this.items)
				      {
					    // Codes are matched ignoring case and remembered as [code] in
					    // alreadyProccessedCodes, so a code repeated in the text adds only one
					    // row.
					    if (qi.codeUnique.Equals(fbuffer2, StringComparison.OrdinalIgnoreCase) && (!alreadyProccessedCodes.Contains("["+fbuffer2+"]")))
					    {
							alreadyProccessedCodes += "["+fbuffer2+"]";
					        _RelatedItemAdd(clist, "Child", "Menu", qi);
					        break;
					    }
				      }
					  continue;
				    }
				    if (!found) break;
				  }
			    }
			}
			catch
			{}
		}

		// scan pages
		if (targetItem.pageDesigner.buffer != null && targetItem.pageDesigner.buffer.Length != 0)
		{
		  // The target's main and template RDL texts are joined into fbuffer, so a single Contains
		  // test per item shows whether the target's pages name that item.
		  targetItem.pageDesigner.BufferGet();
		  fbuffer += targetItem.pageDesigner.details.rdlBuffer;
		  if (targetItem.pageDesigner.details.templateItems != null && targetItem.pageDesigner.details.templateItems.Count > 0)
		  {
		    foreach (PageDesignerTemplateItem tItem in targetItem.pageDesigner.details.templateItems)
		    {
		      fbuffer += tItem.rdlBuffer;
		    }
		  }
		}

		// scan report references
	    foreach (Item pi in this.items)
	    {
		  // Without a new code, the search code becomes each other item's code in turn, asking
		  // whether the target mentions it, and the target itself is skipped. During a rename
		  // targetUniqueCode stays the target code.
		  if (newUniqueCode == null)
		  {
		    targetUniqueCode = pi.codeUnique;
		    if (pi.codeUnique.Equals(targetItem.codeUnique)) continue;
		  }

		  // check the page
	      if (fbuffer.Contains("<ReportName>" + targetUniqueCode + "</ReportName>"))
	      {
			// The matched item is recorded as Child/Page, and then its own page designer is
			// checked in the same way as in the Parent scan above.
			_RelatedItemAdd(clist, "Child", "Page", pi);
	        pi.pageDesigner.BufferGet();
			if (pi.pageDesigner.details.rdlBuffer.Contains("<ReportName>" + targetUniqueCode + "</ReportName>"))
        	{
	          if (newUniqueCode != null) pi.pageDesigner.details.rdlBuffer = pi.pageDesigner.details.rdlBuffer.Replace("<ReportName>" + targetUniqueCode + "</ReportName>", "<ReportName>" + newUniqueCode + "</ReportName>");
			  this._RelatedItemAdd(clist, "Parent", "Page", pi);
			  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			}
			if (pi.pageDesigner.details.rdlBuffer.Contains("\\" + targetUniqueCode + ".rdlx</ReportName>"))
			{
			  if (newUniqueCode != null) pi.pageDesigner.details.rdlBuffer = pi.pageDesigner.details.rdlBuffer.Replace("\\" + targetUniqueCode + ".rdlx</ReportName>", "\\" + newUniqueCode + ".rdlx</ReportName>");
			  this._RelatedItemAdd(clist, "Parent", "Page", pi);
			  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			}
			if (pi.pageDesigner.details.templateItems != null && pi.pageDesigner.details.templateItems.Count > 0)
			{
		      foreach (PageDesignerTemplateItem tItem in pi.pageDesigner.details.templateItems)
		      {
			    if (tItem.rdlBuffer.Contains("<ReportName>" + targetUniqueCode + "</ReportName>"))
			    {
				  if (newUniqueCode != null) tItem.rdlBuffer = tItem.rdlBuffer.Replace("<ReportName>" + targetUniqueCode + "</ReportName>", "<ReportName>" + newUniqueCode + "</ReportName>");
				  this._RelatedItemAdd(clist, "Parent", "Page", pi);
				  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			    }
			    if (tItem.rdlBuffer.Contains("\\" + targetUniqueCode + ".rdlx</ReportName>"))
			    {
				  if (newUniqueCode != null) tItem.rdlBuffer = tItem.rdlBuffer.Replace("\\" + targetUniqueCode + ".rdlx</ReportName>", "\\" + newUniqueCode + ".rdlx</ReportName>");
				  this._RelatedItemAdd(clist, "Parent", "Page", pi);
				  if (newUniqueCode != null) pi.pageDesigner.BufferSet();
			    }
			  }
			}
		  }
	      // buffer still holds the serialized target item, so this asks whether the target
	      // mentions the current code. The target's query is then walked with pi as the item
	      // credited for hits.
	      if (buffer.Contains(targetUniqueCode))
	      {
			// scan queries
		    this._RelatedQuery(clist, pi, targetItem.queryItem, "Child", targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
		    // scan layouts
            if (targetItem.layout != null && galrarix.Library.Serialize.XmlStringWrite(targetItem.layout).Contains(targetUniqueCode))
		    {
		      foreach (LayoutItem li in targetItem.layout.items)
		      {
			    if (li.sourceType == LayoutItem.SourceType.Report && li.source != null && li.source.Equals(targetUniqueCode, StringComparison.OrdinalIgnoreCase))
			    {
					_RelatedItemAdd(clist, "Child", "Layout", pi);
		        }
			    if (li.sourceType == LayoutItem.SourceType.Other && li.source != null && li.source.Contains(targetUniqueCode) && this.RelatedAdjustReportReference(ref li.source, targetUniqueCode, oldUniqueCode, newUniqueCode, false,false))
			    {
					_RelatedItemAdd(clist, "Child", "Layout", pi);
			    }
			    if (li.sourceType == LayoutItem.SourceType.Other && li.args != null && li.args.Contains(targetUniqueCode) && this.RelatedAdjustReportReference(ref li.args, targetUniqueCode, oldUniqueCode, newUniqueCode, false, false))
			    {
					_RelatedItemAdd(clist, "Child", "Layout", pi);
			    }
		      }
		    }
		  }
	    }
		// scan pageList
		if (pageList != null)
		{
	      foreach (galrarix.Schema.Dash.PageItem dpi in pageList.items)
	      {
		    // Without a new code, each dashboard page's code is swapped in to test whether the
		    // target item refers to that page.
		    if (newUniqueCode == null) { targetUniqueCode = dpi.codeUnique; }
	        if (buffer.Contains(targetUniqueCode))
	        {
		      if (galrarix.Library.Serialize.XmlStringWrite(targetItem).Contains(targetUniqueCode))
		      {
		        // scan queries
		        this._RelatedQuery(clist, dpi, targetItem.queryItem, "Child", targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth);
		        // scan layouts
                if (targetItem.layout != null && galrarix.Library.Serialize.XmlStringWrite(targetItem.layout).Contains(targetUniqueCode))
		        {
		          foreach (LayoutItem li in targetItem.layout.items)
		          {
			        if (li.sourceType == LayoutItem.SourceType.Report && li.source != null && li.source.Equals(targetUniqueCode, StringComparison.OrdinalIgnoreCase))
			        {
						_RelatedItemAdd(clist, "Child", "Dashboard", dpi);
				    }
				    if (li.sourceType == LayoutItem.SourceType.Other && li.source != null && li.source.Contains(targetUniqueCode) && this.RelatedAdjustReportReference(ref li.source, targetUniqueCode, oldUniqueCode, newUniqueCode, false,true))
			        {
						_RelatedItemAdd(clist, "Child", "Dashboard", dpi);
				    }
				    if (li.sourceType == LayoutItem.SourceType.Other && li.args != null && li.args.Contains(targetUniqueCode) && this.RelatedAdjustReportReference(ref li.args, targetUniqueCode, oldUniqueCode, newUniqueCode, false, true))
				    {
						_RelatedItemAdd(clist, "Child", "Dashboard", dpi);
				    }
		          }
		        }
		      }
		    }
          }
        }
	  }
	  // Rows are in the order found; the list is empty when nothing refers to the target and the
	  // target refers to nothing.
	  return clist;
	}
  }
}
