/*
 * Holds the dashboard pages, looks them up by group and code or by unique code, and loads or saves
 * the whole set as XML from a file, an http or https address, or a string. RelatedGet builds a
 * dependency list for one page. Children are pages and published reports that its tiles link to;
 * parents are published reports and other pages whose drill-downs, outputs, layouts or tile URLs
 * name it. When a new unique code is given, the same walk rewrites those references in place on
 * the objects it visits. _RelatedQuery walks nested queries with a shared depth counter, and
 * RelatedAdjustReportReference does the text matching and replacing.
 */
using galrarix.Library;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace galrarix.Schema.Dash
{
   ///-----------------------------------------------------------------------
   /// <summary>
   ///   Page List
   /// </summary>
   ///-----------------------------------------------------------------------
   [Serializable()]
   [XmlType( Namespace="Schema.Dash", TypeName="DashPageList" )]
   public class PageList
   {
      /// <summary>
      /// Each list gets a fresh Guid, which a stored value replaces when the list is read from XML.
      /// </summary>
      [XmlAttribute] public   Guid     ID          = Guid.NewGuid();
      /// <summary>
      /// Serialized as repeated DashPageItems elements directly under the list, with no wrapping
      /// element.
      /// </summary>
      [XmlElement( "DashPageItems" )] 
      public List<PageItem> items = new List<PageItem>();

      ///--------------------------------------------------------------------
      /// <summary>
      ///   Constructor
      /// </summary>
      ///--------------------------------------------------------------------
      public PageList()
      {
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Add Item
      /// </summary>
      /// <param name="xitem"></param>
      ///--------------------------------------------------------------------
      public void Add( PageItem xitem )
      {
         // There is no duplicate check: a page with an existing group and code is appended, and
         // Find then returns whichever comes first.
         this.items.Add( xitem );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Find Item
      /// </summary>
      /// <param name="group"></param>
      /// <param name="code"></param>
      /// <param name="xItem"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public bool Find( string group, string code, out PageItem xItem )
      {
         xItem = null;
         // Linear scan in which group and code must both match, ignoring case under ordinal rules,
         // and the first match wins. On a miss, xItem stays null and the result is false.
         for ( int i = 0; i < this.items.Count; i++ )
         {
            if ( items[i].group.Equals( group, StringComparison.OrdinalIgnoreCase ) && items[i].code.Equals( code, StringComparison.OrdinalIgnoreCase ) )
            {
               xItem = items[i];
               return (true);
            }
         }

         return( false );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Find Item
      /// </summary>
      /// <param name="uniqueCode"></param>
      /// <param name="xItem"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public bool Find( string uniqueCode, out PageItem xItem )
      {
         xItem = null;
         for ( int i = 0; i < this.items.Count; i++ )
         {
            // A grouped page matches "group.code", so group "Sales" with code "Daily" matches
            // "sales.daily"; an ungrouped page matches on its code alone. An ungrouped page whose
            // code is "Sales.Daily" would match the same text, and the earlier page in the list
            // wins.
            if ( items[i].group.Length > 0 && ( items[i].group + "." + items[i].code ).Equals( uniqueCode, StringComparison.OrdinalIgnoreCase ) )
            {
               xItem = items[i];
               return (true);
            }

            if ( items[i].group.Length == 0 && items[i].code.Equals( uniqueCode, StringComparison.OrdinalIgnoreCase ) )
            {
               xItem = items[i];
               return (true);
            }
         }

         return( false );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Read Item From File
      /// </summary>
      /// <param name="filename"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public PageList SerializeFileRead( string filename )
      {
         // Same remote handling as PageItem.SerializeFileRead: an http or https prefix, tested in
         // lowercase, sends the address through XmlReader with DTDs ignored and then through
         // SerializeStringRead.
         if ( filename.ToLower().StartsWith( "http://" ) || filename.ToLower().StartsWith( "https://" ) )
         {
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            using ( XmlReader reader = XmlReader.Create( filename, settings ) ) { doc.Load( reader ); }
            string   buffer = doc.InnerXml;
            return ( SerializeStringRead( buffer ) );
         }

         // Returns a new list; this instance only supplies the runtime type.
         return ( (PageList)Serialize.XmlFileRead( filename, this.GetType() ) );
      }

      ///--------------------------------------------------------------------
      /// <summary>
      ///   Read Item From String
      /// </summary>
      /// <param name="buffer"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public PageList SerializeStringRead( string buffer )
      {
         // Empty text gives an empty list with a new ID; null throws on Length.
         if ( buffer.Length == 0 )
         {
            return ( new PageList() );
         }

         return ( (PageList)Serialize.XmlStringRead( buffer, this.GetType() ) );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Write Item To File
      /// </summary>
      /// <param name="filename"></param>
      ///--------------------------------------------------------------------
      public void SerializeFileWrite( string filename )
      {
         Serialize.XmlFileWrite( filename, this );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Write Item To String
      /// </summary>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public string SerializeStringWrite()
      {
         return ( Serialize.XmlStringWrite( this ) );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Extract Query Code From Report Url
      /// </summary>
      /// <param name="url"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public string QueryCodeGet( string url )
      {
         // Stays empty when FindBlock reports no match.
         string   rvalue = "";

         string   query;
         string   prefix;
         // url is a value parameter, so anything FindBlock does to it through ref stays inside
         // this method.
         if ( Strings.FindBlock( "query=", "&", "", ref url, out prefix, out query ) == true )
         {
            // When the prefix output is exactly "query=", the code is read straight from url: MidZ
            // from just past its first "query=" with length 100, then trimmed. Otherwise the
            // trimmed query output of FindBlock is used.
            if ( prefix.Equals( "query=" ) )
            {
               rvalue = galrarix.Library.Strings.MidZ( url, url.IndexOf( "query=" ) + "query=".Length, 100 ).Trim();
            }
            else
            {
               rvalue = query.Trim();
            }
         }

         return ( rvalue );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Find Items That Reference A Dash
      /// </summary>
      /// <param name="targetUniqueCode"></param>
      /// <param name="publishList"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public galrarix.Query.Data.ColumnList RelatedGet( string targetUniqueCode, galrarix.Query.Publish.List publishList )
      {
         // A null new code puts the whole walk in report-only mode: matches are listed and nothing
         // is rewritten.
         return( RelatedGet( targetUniqueCode, null, publishList ) );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Find Items That Reference A Dash
      /// </summary>
      /// <param name="targetUniqueCode"></param>
      /// <param name="newUniqueCode"></param>
      /// <param name="publishList"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public galrarix.Query.Data.ColumnList RelatedGet( string targetUniqueCode, string newUniqueCode, galrarix.Query.Publish.List publishList )
      {
         galrarix.Query.Data.ColumnList  rcolumnList     = new galrarix.Query.Data.ColumnList();
         galrarix.Query.Data.ColumnItem  rcolumn         = new galrarix.Query.Data.ColumnItem();
         
         // oldUniqueCode always equals the target here. As a result,
         // RelatedAdjustReportReference's report-only checks return true on a match, and the
         // fallback search after its main patterns is never reached from this method.
         string      oldUniqueCode                 = targetUniqueCode;
         // Passed by reference through every _RelatedQuery call, so nesting is counted across the
         // whole walk.
         int         depth                         = 0                        ;
         // The page lookups and the dashboard pass below both work on this list.
         PageList    domain                        = this                     ;

         PageItem    pageItem                      = null;
         // If the target page is not in this list, the result is empty and the parent passes below
         // are skipped as well.
         if ( Find( targetUniqueCode, out pageItem ) == false ) { return( rcolumnList ); }
         foreach ( TileItem titem in pageItem.items )
         {
            // Child pass: each tile's url and then its urlExpanded are checked. A code taken from
            // a URL containing "DashPage" is looked up among the pages; any other code is looked
            // up in publishList.
            if ( titem.content == null ) { continue ; }
            string   queryCode;
            queryCode = QueryCodeGet( titem.content.url );
            if ( queryCode.Length > 0 )
            {
               if ( titem.content.url.Contains( "DashPage" ) == true )
               {
                  PageItem    depPage  = null;
                  // Entries are added with group "Child" and header "Dashboard"; RelatedItemAdd
                  // skips duplicates, so a page named by both URLs is listed once.
                  if ( domain.Find( queryCode, out depPage ) == true ) { RelatedItemAdd( rcolumnList, "Child", "Dashboard", depPage ); }
               }
               else
               {
                  galrarix.Query.Publish.Item   depReport  = null;
                  // Reports found this way are listed with group "Child" and header "Publisher".
                  if ( publishList.Find( queryCode, out depReport ) == true ) { RelatedItemAdd( rcolumnList, "Child", "Publisher", depReport ); }
               }
            }
            queryCode = QueryCodeGet( titem.content.urlExpanded );
            if ( queryCode.Length > 0 )
            {
               if ( titem.content.urlExpanded.Contains( "DashPage" ) == true )
               {
                  PageItem    depPage  = null;
                  if ( domain.Find( queryCode, out depPage ) == true ) { RelatedItemAdd( rcolumnList, "Child", "Dashboard", depPage ); }
               }
               else
               {
                  galrarix.Query.Publish.Item   depReport  = null;
                  if ( publishList.Find( queryCode, out depReport ) == true ) { RelatedItemAdd( rcolumnList, "Child", "Publisher", depReport ); }
               }
            }
         }
         //
         //   Reports That Have Drilldown
         //
         foreach ( galrarix.Query.Publish.Item pitem in publishList.items )
         {
            // Serializing the whole report and searching for the target text acts as a quick
            // filter, so reports that never mention it skip the detailed checks. This search is
            // case-sensitive, unlike Find.
            if ( Serialize.XmlStringWrite( pitem ).Contains( targetUniqueCode ) == false ) { continue ; }

            // The report query's drill-downs, outputs and unions are searched, and rewritten when
            // a new code is given, producing "Parent" entries.
            _RelatedQuery( rcolumnList, pitem, pitem.queryItem, "Parent", targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth );
            if ( pitem.layout != null && Serialize.XmlStringWrite(  pitem.layout ).Contains( targetUniqueCode ) == true )
            {
               foreach ( galrarix.Query.Publish.LayoutItem litem in pitem.layout.items )
               {
                  // A layout item whose source type reads "DashPage" must name the target exactly,
                  // ignoring case; its source is replaced wholesale by the new code when one is
                  // given.
                  if ( litem.SourceTypeGet().Equals( "DashPage" ) == true && litem.source.Equals( targetUniqueCode, StringComparison.OrdinalIgnoreCase ) == true )
                  {
                     if ( newUniqueCode != null ) { litem.source = newUniqueCode; }
                     RelatedItemAdd( rcolumnList, "Parent", "Layout", pitem );
                  }
                  else if ( litem.sourceType == galrarix.Query.Publish.LayoutItem.SourceType.Other )
                  {
                     // For source type Other, the target may be embedded in source or args. Both
                     // go through RelatedAdjustReportReference, which needs a "DashPage" marker
                     // and a query= form around the code.
                     if ( litem.source.Contains( targetUniqueCode ) == true || ( litem.args != null && litem.args.Contains( targetUniqueCode ) == true ) )
                     {
                        if ( RelatedAdjustReportReference(  ref litem.source, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) 
                        {  RelatedItemAdd( rcolumnList, "Parent", "Layout", pitem ); }

                        // Source and args are checked independently, so both may be rewritten,
                        // while the duplicate check keeps a single Layout entry.
                        if ( RelatedAdjustReportReference(  ref litem.args, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) 
                        {  RelatedItemAdd( rcolumnList, "Parent", "Layout", pitem ); }
                     }
                  }
               }
            }
         }

         //
         //   Dashboards
         //
         if ( domain != null )
         {
            foreach ( PageItem pitem in domain.items )
            {
               // The target page itself is skipped, by an exact, case-sensitive comparison of its
               // unique code.
               if ( pitem.codeUnique.Equals( targetUniqueCode ) == true ) { continue ; }
               // The same text filter as for reports is applied, first to the whole page and then
               // to each tile, before the four URL fields are checked.
               if ( Serialize.XmlStringWrite( pitem ).Contains( targetUniqueCode ) == false ) { continue ; }

               foreach ( TileItem ditem in pitem.items )
               {
                  if ( Serialize.XmlStringWrite( ditem ).Contains( targetUniqueCode ) == false ) { continue ; }
                  if ( ditem.content == null ) { continue ; }

                  // Each URL field is matched and rewritten on its own, and every match records
                  // the referring page with group "Parent" and header "Dashboard".
                  if ( RelatedAdjustReportReference( ref ditem.content.url, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( rcolumnList, "Parent", "Dashboard", pitem ); }
                  if ( RelatedAdjustReportReference( ref ditem.content.urlParams, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( rcolumnList, "Parent", "Dashboard", pitem ); }
                  if ( RelatedAdjustReportReference( ref ditem.content.urlExpanded, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( rcolumnList, "Parent", "Dashboard", pitem ); }
                  if ( RelatedAdjustReportReference( ref ditem.content.urlExpandedParms, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( rcolumnList, "Parent", "Dashboard", pitem ); }
               }
            }
         }

         // The list mixes child and parent entries: group tells them apart, and header gives the
         // kind of object or reference.
         return ( rcolumnList );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Related Item Add
      /// </summary>
      /// <param name="clist"></param>
      /// <param name="typeIs"></param>
      /// <param name="category"></param>
      /// <param name="uniqueCode"></param>
      ///--------------------------------------------------------------------
      private void RelatedItemAdd( galrarix.Query.Data.ColumnList clist, string typeIs, string category, string uniqueCode )
      {
         // Looks up the page by codeUnique against the trimmed code, ignoring case, and adds an
         // entry for the first match only. Unlike the other overloads, it does not check the list
         // for an existing entry, and nothing is added when no page matches.
         galrarix.Query.Data.ColumnItem  citem = new galrarix.Query.Data.ColumnItem();

         foreach( PageItem pitem in this.items )
         {
            if ( pitem.codeUnique.Equals( uniqueCode.Trim(), StringComparison.OrdinalIgnoreCase ) == false ) { continue ; }
            {
               citem.caption     = pitem.title;
               citem.uniqueCode  = pitem.codeUnique;
               citem.group       = typeIs;
               citem.header      = category;
               clist.Add( citem );
               break;
            }
         }
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Related Item Add
      /// </summary>
      /// <param name="clist"></param>
      /// <param name="typeIs"></param>
      /// <param name="category"></param>
      /// <param name="pi"></param>
      ///--------------------------------------------------------------------
      private void RelatedItemAdd( galrarix.Query.Data.ColumnList clist, string typeIs, string category, galrarix.Query.Publish.Item pi )
      {
         galrarix.Query.Data.ColumnItem  citem = new galrarix.Query.Data.ColumnItem();

         citem.caption     = pi.title;
         citem.uniqueCode  = pi.codeUnique;
         citem.group       = typeIs;
         citem.header      = category;

         // The flag turns true when an entry with the same unique code, group and header is
         // already present, all compared case-sensitively, and the new entry is added only while
         // it stays false. For example, one report found twice as "Parent"/"Dashboard" is listed
         // once, but a "Parent"/"Link" entry for it is kept separately.
         bool  do_add = false;
         foreach ( galrarix.Query.Data.ColumnItem ditem in clist.items )
         {
            if ( ditem.uniqueCode.Equals( pi.codeUnique ) == true && ditem.group.Equals( typeIs ) == true && ditem.header.Equals( category ) == true )
            {
               do_add = true;
               break;
            }
         }

         if ( do_add == false ) { clist.Add( citem ); }
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Related Item Add
      /// </summary>
      /// <param name="clist"></param>
      /// <param name="typeIs"></param>
      /// <param name="category"></param>
      /// <param name="pi"></param>
      ///--------------------------------------------------------------------
      private void RelatedItemAdd( galrarix.Query.Data.ColumnList clist, string typeIs, string category, PageItem pi )
      {
         galrarix.Query.Data.ColumnItem  citem = new galrarix.Query.Data.ColumnItem();

         citem.caption     = pi.title;
         citem.uniqueCode  = pi.codeUnique;
         citem.group       = typeIs;
         citem.header      = category;

         // Uses the same duplicate rule as the report overload, keyed on the page's codeUnique.
         bool  do_add = false;
         foreach ( galrarix.Query.Data.ColumnItem ditem in clist.items )
         {
            if ( ditem.uniqueCode.Equals( pi.codeUnique ) == true && ditem.group.Equals( typeIs ) == true && ditem.header.Equals( category ) == true )
            {
               do_add = true;
               break;
            }
         }

         if ( do_add == false ) { clist.Add( citem ); }
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Query
      /// </summary>
      /// <param name="clist"></param>
      /// <param name="pi"></param>
      /// <param name="queryItem"></param>
      /// <param name="mode"></param>
      /// <param name="targetUniqueCode"></param>
      /// <param name="oldUniqueCode"></param>
      /// <param name="newUniqueCode"></param>
      /// <param name="depth"></param>
      ///--------------------------------------------------------------------
      public      void     _RelatedQuery( galrarix.Query.Data.ColumnList clist, galrarix.Query.Publish.Item pi, galrarix.Query.Command.Item queryItem, string mode, string targetUniqueCode, string oldUniqueCode, string newUniqueCode, ref int depth )
      {
         // A null query item ends the branch, and above depth 10 the branch stops silently;
         // starting from 0, this allows eleven nested levels. Depth rises on entry and falls on
         // exit, so it tracks the current nesting rather than the total number of calls.
         if ( queryItem == null ) { return; }
         if ( depth > 10 ) { return; }
         depth += 1;

         // The query's ToString text must contain the target before any part of the query is
         // examined.
         if ( queryItem != null && queryItem.ToString().Contains( targetUniqueCode ) == true )
         {
            if ( queryItem.drill != null &&  Serialize.XmlStringWrite( queryItem.drill ).Contains( targetUniqueCode ) == true )
            {
               foreach ( galrarix.Query.Command.DrillItem  ditem in queryItem.drill.items )
               {
                  if ( Serialize.XmlStringWrite( ditem ).Contains( targetUniqueCode ) == false ) { continue ; }
                  // Link drill items are matched on their URLs; any other drill item is searched
                  // through its own query item, recursively.
                  if ( ditem.contentType == galrarix.Query.Command.DrillItem.ContentType.Link )
                  {
                     // Base and params are joined to catch a reference split between them. The
                     // rewrite only affects this local copy, so its result just decides whether a
                     // "Link" entry is added; the two calls after it rewrite the real fields and
                     // add "Dashboard" entries.
                     string   compVal = ditem.linkUrlBase + ditem.linkUrlParams;
                     if ( RelatedAdjustReportReference(  ref compVal, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Link", pi ); }
                     if ( RelatedAdjustReportReference(  ref ditem.linkUrlBase, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Dashboard", pi ); }
                     if ( RelatedAdjustReportReference(  ref ditem.linkUrlParams, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Dashboard", pi ); }
                  }
                  else
                  {
                     _RelatedQuery( clist, pi, ditem.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth );
                  }
               }
            }

            if ( queryItem.output != null &&  Serialize.XmlStringWrite( queryItem.output ).Contains( targetUniqueCode ) == true )
            {
               foreach ( galrarix.Query.Command.OutputItem oitem in queryItem.output.items )
               {
                  if ( oitem.expression == null ) { continue ; }
                  // Output expressions use quote mode, so a target written as a quoted string, or
                  // after an equals sign and followed by a quote, also counts; matches are listed
                  // under "Link".
                  if ( RelatedAdjustReportReference( ref oitem.expression.buffer, targetUniqueCode, oldUniqueCode, newUniqueCode, true ) == true ) { RelatedItemAdd( clist, mode, "Link", pi ); }
               }
            }

            // Only active unions are searched, and each union query that mentions the target is
            // walked recursively with the same depth counter.
            if ( queryItem.union != null && queryItem.union.Active() == true && Serialize.XmlStringWrite( queryItem.union ).Contains( targetUniqueCode ) == true )
            {
               foreach ( galrarix.Query.Command.UnionItem uitem in queryItem.union.items )
               {
                  if ( uitem.queryItem == null ) { continue ; }
                  if ( uitem.queryItem.ToString().Contains( targetUniqueCode ) == false ) { continue ; }

                  _RelatedQuery( clist, pi, uitem.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth );
               }
            }
         }

         // Restores the counter for the caller on the normal exit.
         depth -= 1;
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Query
      /// </summary>
      /// <param name="clist"></param>
      /// <param name="pi"></param>
      /// <param name="queryItem"></param>
      /// <param name="mode"></param>
      /// <param name="targetUniqueCode"></param>
      /// <param name="oldUniqueCode"></param>
      /// <param name="newUniqueCode"></param>
      /// <param name="depth"></param>
      ///--------------------------------------------------------------------
      public void _RelatedQuery( galrarix.Query.Data.ColumnList clist, PageItem pi, galrarix.Query.Command.Item queryItem, string mode, string targetUniqueCode, string oldUniqueCode, string newUniqueCode, ref int depth )
      {
         // Mirrors the report overload for a page owner, with these differences: the depth cap is
         // 15, drill items that mention the old code also pass the filter, output matches use no
         // quote mode and are listed under "Dashboard", and the union filter also accepts text
         // containing the new code.
         if ( queryItem == null ) { return; }

         if ( depth > 15 ) { return; }
         depth += 1;

         if ( queryItem != null && queryItem.ToString().Contains( targetUniqueCode ) == true )
         {
            if ( queryItem.drill != null &&  Serialize.XmlStringWrite( queryItem.drill ).Contains( targetUniqueCode ) == true )
            {
               foreach ( galrarix.Query.Command.DrillItem  ditem in queryItem.drill.items )
               {
                  string compValue = Serialize.XmlStringWrite( ditem );
                  if ( compValue.Contains( targetUniqueCode ) == false && compValue.Contains( oldUniqueCode ) == false ) { continue ; }

                  if ( ditem.contentType == galrarix.Query.Command.DrillItem.ContentType.Link )
                  {
                     string   compVal = ditem.linkUrlBase + ditem.linkUrlParams;
                     if ( RelatedAdjustReportReference(  ref compVal, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Link", pi ); }
                     if ( RelatedAdjustReportReference(  ref ditem.linkUrlBase, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Dashboard", pi ); }
                     if ( RelatedAdjustReportReference(  ref ditem.linkUrlParams, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Dashboard", pi ); }
                  }
                  else
                  {
                     _RelatedQuery( clist, pi, ditem.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth );
                  }
               }
            }

            if ( queryItem.output != null &&  Serialize.XmlStringWrite( queryItem.output ).Contains( targetUniqueCode ) == true )
            {
               foreach ( galrarix.Query.Command.OutputItem oitem in queryItem.output.items )
               {
                  if ( oitem.expression == null ) { continue ; }
                  if ( RelatedAdjustReportReference( ref oitem.expression.buffer, targetUniqueCode, oldUniqueCode, newUniqueCode ) == true ) { RelatedItemAdd( clist, mode, "Dashboard", pi ); }
               }
            }

            if ( queryItem.union != null && queryItem.union.Active() == true )
            {
               string unionString = Serialize.XmlStringWrite( queryItem.union );
               if ( unionString.Contains( targetUniqueCode ) == true  ||  unionString.Contains( newUniqueCode ) == true )
               {
                  foreach ( galrarix.Query.Command.UnionItem uitem in queryItem.union.items )
                  {
                     if ( uitem.queryItem == null ) { continue ; }
                     string uitemString = uitem.queryItem.ToString();
                     if ( uitemString.Contains( targetUniqueCode ) == false && uitemString.Contains( newUniqueCode ) == false ) { continue ; }

                     _RelatedQuery( clist, pi, uitem.queryItem, mode, targetUniqueCode, oldUniqueCode, newUniqueCode, ref depth );
                  }
               }
            }
         }

         depth -= 1;
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Adjust Buffer With New Unique Code
      /// </summary>
      /// <param name="buffer"></param>
      /// <param name="targetUniqueCode"></param>
      /// <param name="oldUniqueCode"></param>
      /// <param name="newUniqueCode"></param>
      ///--------------------------------------------------------------------
      public      bool     RelatedAdjustReportReference( ref string buffer, string targetUniqueCode, string oldUniqueCode, string newUniqueCode )
      {
         // With quote mode off, only the query= forms are recognised.
         return( RelatedAdjustReportReference( ref buffer, targetUniqueCode, oldUniqueCode, newUniqueCode, false ) );
      }
      public      bool     RelatedAdjustReportReference( ref string buffer, string targetUniqueCode, string oldUniqueCode, string newUniqueCode, bool quoteMode )
      {
         // Returns true when the buffer holds a reference to the code; when newUniqueCode is set,
         // the reference to oldUniqueCode is replaced first. A null buffer is never a match.
         if ( buffer == null ) { return( false ); }

         // The code searched for is the old code in rewrite mode and the target in report-only
         // mode.
         string   compVal = oldUniqueCode;
         if ( newUniqueCode == null ) { compVal = targetUniqueCode; }

         // Every pattern also needs the text "DashPage" somewhere in the buffer, not necessarily
         // next to the code. All matching here is ordinal and case-sensitive.
         if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "query=" + compVal + "&" ) == true )
         {
            // In report-only mode, a match counts only when the target and old codes agree;
            // otherwise the search falls through to the later forms.
            if ( newUniqueCode == null )
            {
               if ( targetUniqueCode.Equals( oldUniqueCode ) == true ) { return( true ); }
            }
            else
            {
               // Example: "DashPage.aspx?query=Sales.Daily&x=1", with old code "Sales.Daily" and
               // new code "Sales.Weekly", becomes "DashPage.aspx?query=Sales.Weekly&x=1". Replace
               // changes every occurrence of this form, and the early return leaves any other
               // forms in the buffer untouched.
               buffer   = buffer.Replace( "query=" + compVal + "&", "query=" + newUniqueCode + "&" );
               return(  true );
            }
         }

         // Matches the code followed by a double quote, as when a quoted value ends right at the
         // code.
         if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "query=" + compVal + "\"" ) == true )
         {
            if ( newUniqueCode == null )
            {
               if ( targetUniqueCode.Equals( oldUniqueCode ) == true ) { return( true ); }
            }
            else
            {
               buffer   = buffer.Replace( "query=" + compVal + "\"", "query=" + newUniqueCode + "\"" );
               return(  true );
            }
         }

         // Matches the code at the very end of the buffer, with nothing after it.
         if ( buffer.Contains( "DashPage" ) == true && buffer.EndsWith( "query=" + compVal ) == true )
         {
            if ( newUniqueCode == null )
            {
               if ( targetUniqueCode.Equals( oldUniqueCode ) == true ) { return( true ); }
            }
            else
            {
               // Only the trailing code is cut off and replaced, keeping "query=" and everything
               // before it: "DashPage?query=A.B" with new code "C.D" gives "DashPage?query=C.D".
               buffer   = buffer.Substring( 0, buffer.Length - compVal.Length ) + newUniqueCode;
               return(  true );
            }
         }

         // Quote mode adds two more forms, a bare quoted code and a code after an equals sign
         // followed by a quote; the report overload of _RelatedQuery uses it for output
         // expressions.
         if ( quoteMode == true )
         {
            if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "\"" + compVal + "\"" ) == true )
            {
               if ( newUniqueCode == null )
               {
                  if ( targetUniqueCode.Equals( oldUniqueCode ) == true ) { return( true ); }
               }
               else
               {
                  buffer   = buffer.Replace( "\"" + compVal + "\"", "\"" + newUniqueCode + "\"" );
                  return(  true );
               }
            }

            if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "=" + compVal + "\"" ) == true )
            {
               if ( newUniqueCode == null )
               {
                  if ( targetUniqueCode.Equals( oldUniqueCode ) == true ) { return( true ); }
               }
               else
               {
                  buffer   = buffer.Replace( "=" + compVal + "\"", "=" + newUniqueCode + "\"" );
                  return(  true );
               }
            }
         }

         // When the target and old codes are the same, failing to match them means there is no
         // reference.
         if ( targetUniqueCode.Equals( oldUniqueCode ) == true ) { return( false ); }

         // When the two codes differ, the target is checked against the same forms without any
         // rewrite, so a buffer that still names the target counts as a reference even though
         // nothing is replaced.
         compVal = targetUniqueCode;
         if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "query=" + compVal + "&" ) == true ) { return( true ); }
         if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "query=" + compVal + "\"" ) == true ) { return( true ); }
         if ( buffer.Contains( "DashPage" ) == true && buffer.EndsWith( "query=" + compVal ) == true ) { return( true ); }

         if ( quoteMode == true )
         {
            if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "\"" + compVal + "\"" ) == true ) { return( true ); }
            if ( buffer.Contains( "DashPage" ) == true && buffer.Contains( "=" + compVal + "\"" ) == true ) { return( true ); }
         }

         return( false );
      }
   }
}
