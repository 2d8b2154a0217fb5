/*
 * Describes a dashboard entry that carries page links, with XML attributes for its identity and
 * child elements for its text, version, page links and security. Items sort by a padded group key
 * followed by the code. They are copied and loaded through the library's XML string serializer, so
 * a field only survives Clone if the serializer writes it. Clone and SerializeStringRead return
 * new objects and leave the current instance unchanged.
 */
using galrarix.Library;

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace galrarix.Schema.Dash
{
   ///-----------------------------------------------------------------------
   /// <summary>
   ///   Dashboard Item
   /// </summary>
   ///-----------------------------------------------------------------------
   [Serializable()]
   [XmlType( Namespace="Schema.Dash", TypeName="DashItem" )]
   public partial class Item : IComparable<Item>
   {
      /// <summary>
      /// Group and code have no initializer. They are set by the second constructor or by
      /// deserialization, and codeUnique treats a missing group as empty.
      /// </summary>
      [XmlAttribute] public   string   group  ;
      [XmlAttribute] public   string   code   ;
      [XmlAttribute] public   string   category        = ""     ;
      /// <summary>
      /// Every new instance gets a fresh Guid, including one the serializer creates; a stored ID
      /// attribute then overwrites it on read.
      /// </summary>
      [XmlAttribute] public   Guid     ID              = Guid.NewGuid();
      [XmlAttribute] public   bool     enabled         = true   ;
      [XmlAttribute] public   string   title           = ""     ;
      [XmlAttribute] public   string   author          = ""     ;
      [XmlAttribute] public   string   email           = ""     ;

         /// <summary>
         /// These public fields have no XML attribute marker, so the serializer writes them as
         /// child elements rather than attributes.
         /// </summary>
         public   string   description    = "";
         public   string   comments       = "";
         public   string   history        = "";

         public   Version  version        = new Version();
         /// <summary>
         /// Holds the page links; Clone with new IDs regenerates the ID of each one.
         /// </summary>
         public   List<PageLinkItem> pages = new List<PageLinkItem>();
         public   galrarix.Query.Publish.Security security = new galrarix.Query.Publish.Security();


      ///--------------------------------------------------------------------
      ///   Constructor
      ///--------------------------------------------------------------------
      public Item()
      {
      }
      ///--------------------------------------------------------------------
      ///   Constructor
      ///--------------------------------------------------------------------
      public Item( string category, string group, string code, string title, string description )
      {
         this.category     = category;
         this.group        = group;
         this.code         = code;
         this.title        = title;
         this.description  = description;
      }

      /// <summary>
      /// Computed from group and code and kept out of XML, so it never appears in serialized text.
      /// </summary>
      [System.Xml.Serialization.XmlIgnore()]
      public   string   codeUnique
      {
         get
         {
            // Example: group "Sales" with code "Daily" gives "Sales.Daily"; a null or empty group
            // gives just "Daily".
            if (string.IsNullOrEmpty(group)) { return (code); }
            return (group + "." + code);
         }
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Dashboard Item Compare To ( Other )
      /// </summary>
      /// <param name="other"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public int CompareTo( Item other )
      {  
         // Both keys are built the same way: group with fifteen spaces appended, passed through
         // MidZ with 0 and 20, then "." and the code. A null group contributes only the spaces, so
         // it does not throw here.
         string   oa = Strings.MidZ( this.group + "               ", 0,20 ) + "." + this.code;
         string   ob = Strings.MidZ( other.group + "               ", 0,20 ) + "." + other.code;
         return( oa.CompareTo( ob ) );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Clone Me
      /// </summary>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public Item Clone( bool DoNewIDs )
      {
         // Makes a deep copy by writing this item to an XML string and reading it back as the same
         // runtime type; members the serializer skips are not carried over.
         Item ndasItem = (Item)Serialize.XmlStringRead( Serialize.XmlStringWrite( this ), this.GetType() );

         // Without new IDs, the copy keeps the item ID and every page-link ID of the original.
         if ( DoNewIDs == true )
         {
            ndasItem.ID = Guid.NewGuid();
            foreach ( PageLinkItem titem in ndasItem.pages ) { titem.ID = Guid.NewGuid(); }
         }

         return ( ndasItem );
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Read Item From String
      /// </summary>
      /// <param name="buffer"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public Item SerializeStringRead( string buffer )
      {
         // An empty buffer yields a fresh default item with a new ID; a null buffer throws on
         // Length.
         if ( buffer.Length == 0 )
         {
            return ( new Item() );
         }

         // The result is a new object; this instance only supplies the runtime type.
         return ( (Item)Serialize.XmlStringRead( buffer, this.GetType() ) );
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
