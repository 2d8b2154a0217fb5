/*
 * Describes one dashboard page: identity and style attributes, a grid layout, version, security
 * and the list of tiles it shows. Pages sort by a padded group key followed by the code. They are
 * copied, loaded and saved through the library's XML serializer; file reads also accept an http or
 * https address, which is fetched into an XML string first. The XmlIgnore field orginalUniqueCode
 * is filled by PageItemJson.TransferExport and is never written to XML.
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
   ///   Page Item
   /// </summary>
   ///-----------------------------------------------------------------------
   [Serializable()]
   [XmlType( Namespace="Schema.Dash", TypeName="DashPageItem" )]
   public class PageItem : IComparable<PageItem>
   {
      [XmlAttribute] public   string   category        = ""     ;
      /// <summary>
      /// Unlike in Item, group starts as an empty string, so codeUnique can test Length; when the
      /// group attribute is missing on read, this empty value stays in place.
      /// </summary>
      [XmlAttribute] public   string   group           = ""     ;
      [XmlAttribute] public   string   code            = ""     ;
      [XmlAttribute] public   Guid     ID              = Guid.NewGuid();
      [XmlAttribute] public   bool     enabled         = true   ;

      [XmlAttribute] public   string   title           = ""     ;

      [XmlAttribute] public   string   author          = ""     ;
      [XmlAttribute] public   string   email           = ""     ;

         public   string   description     = "";
         public   string   comments        = "";
         public   string   history         = "";

         public   string   imageUrl        = "";

         public   string   backgroundColor = "";
         public   string   tileBackgroundColor = "";

         public   string   winBorderStyle  = "";
         public   string   styleColor      = "";
         public   string   styleAttr       = "";

         /// <summary>
         /// Layout settings that PageItemJson copies to and from its flat grid fields, with range
         /// checks on export.
         /// </summary>
         public   PageGridItem   grid      = new PageGridItem();

         public   Version  version         = new Version();
         public   galrarix.Query.Publish.Security security = new galrarix.Query.Publish.Security();

      /// <summary>
      /// Because XmlElement is on a list, the serializer writes each tile as a repeated
      /// DashPageTitleItems element directly under the page, with no wrapping list element.
      /// </summary>
      [XmlElement( "DashPageTitleItems" )] 
      public List<TileItem> items = new List<TileItem>();

      ///--------------------------------------------------------------------
      ///   Constructor
      ///--------------------------------------------------------------------
      public PageItem()
      {
      }
      ///--------------------------------------------------------------------
      ///   Constructor
      ///--------------------------------------------------------------------
      public PageItem( string category, string group, string code, string title, string description )
      {
         this.category     = category;
         this.group        = group;
         this.code         = code;
         this.title        = title;
         this.description  = description;
      }

      [System.Xml.Serialization.XmlIgnore()]
      public   string   codeUnique
      {
         get
         {
            // Example: group "Sales" with code "Daily" gives "Sales.Daily"; an empty group gives
            // "Daily". PageList.Find(uniqueCode) matches by the same rule.
            if (group.Length == 0) { return (code); }
            return (group + "." + code);
         }
      }

      /// <summary>
      /// Exists only in memory; a page read from XML has it empty until something assigns it.
      /// </summary>
      [System.Xml.Serialization.XmlIgnore()]
      public   string   orginalUniqueCode = ""     ;

      ///--------------------------------------------------------------------
      /// <summary>
      ///   Page Item Compare To ( Other )
      /// </summary>
      /// <param name="other"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public int CompareTo( PageItem other )
      {  
         // Uses the same padded key as Item.CompareTo, so pages and items sort alike.
         string   oa = galrarix.Library.Strings.MidZ( this.group + "               ", 0,20 ) + "." + this.code;
         string   ob = galrarix.Library.Strings.MidZ( other.group + "               ", 0,20 ) + "." + other.code;
         return( oa.CompareTo( ob ) );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Clone Me
      /// </summary>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public PageItem Clone( bool DoNewIDs )
      {
         // Makes a deep copy through an XML round trip; orginalUniqueCode is ignored by the
         // serializer and so comes back empty.
         PageItem ndasItem = (PageItem)Serialize.XmlStringRead( Serialize.XmlStringWrite( this ), this.GetType() );

         // With new IDs, the page and each of its tiles get fresh Guids; otherwise they keep the
         // original IDs.
         if ( DoNewIDs == true )
         {
            ndasItem.ID = Guid.NewGuid();
            foreach ( TileItem titem in ndasItem.items ) { titem.ID = Guid.NewGuid(); }
         }

         return ( ndasItem );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Read Item From File
      /// </summary>
      /// <param name="filename"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public PageItem SerializeFileRead( string filename )
      {
         if ( filename.ToLower().StartsWith( "http://" ) || filename.ToLower().StartsWith( "https://" ) )
         {
            // A remote document is loaded through XmlReader with DTDs ignored, and its InnerXml
            // text then goes through SerializeStringRead.
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            using ( XmlReader reader = XmlReader.Create( filename, settings ) ) { doc.Load( reader ); }
            string   buffer = doc.InnerXml;
            return( SerializeStringRead( buffer ) );
         }

         // Local paths go straight to the library's file reader.
         return ( (PageItem)Serialize.XmlFileRead( filename, this.GetType() ) );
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
      ///   Read Item From String
      /// </summary>
      /// <param name="buffer"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public PageItem SerializeStringRead( string buffer )
      {
         // Empty text gives a new default page rather than an exception; null throws on Length.
         if ( buffer.Length == 0 )
         {
            return ( new PageItem() );
         }

         return ( (PageItem)Serialize.XmlStringRead( buffer, this.GetType() ) );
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
   }
}
