/*
 * Describes a link from a dashboard Item to a page, stored entirely as XML attributes: category,
 * code, an ID, title and content URL.
 */
using galrarix.Library;

using System;
using System.Xml;
using System.Xml.Serialization;

namespace galrarix.Schema.Dash
{
   ///-----------------------------------------------------------------------
   /// <summary>
   ///   Page Link Item
   /// </summary>
   ///-----------------------------------------------------------------------
   [Serializable()]
   [XmlType( Namespace="Schema.Dash", TypeName="DashPageLinkItem" )]
   public class PageLinkItem
   {
      [XmlAttribute] public   string   category        = ""     ;
      [XmlAttribute] public   string   code            = ""     ;
      /// <summary>
      /// Each instance gets a fresh Guid; Item.Clone with new IDs replaces it on each copied link,
      /// and otherwise the stored value is read back.
      /// </summary>
      [XmlAttribute] public   Guid     ID              = Guid.NewGuid();
      [XmlAttribute] public   string   title           = ""     ;
      [XmlAttribute] public   string   contentUrl      = ""     ;

      ///--------------------------------------------------------------------
      /// <summary>
      ///   Constructor
      /// </summary>
      ///--------------------------------------------------------------------
      public PageLinkItem()
      {
      }


   }
}
