/*
 * A flat mirror of PageItem for JSON transfer, holding version numbers as strings, grid settings
 * as separate fields and tiles as TileItemJson entries. TransferImport fills this object from a
 * PageItem. TransferExport writes this object's values back into a PageItem, clamping grid values,
 * clearing "default" style values and rebuilding the tile list. Both directions adjust image URLs
 * against the given root URL and pass each tile to its TileItemJson counterpart with the same
 * root, and both return true on every path that finishes.
 */
using galrarix.Library;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace galrarix.Schema.Dash
{
   ///-----------------------------------------------------------------------
   /// <summary>
   ///   Page Item
   /// </summary>
   ///-----------------------------------------------------------------------
   public class PageItemJson
   {

      public string           id                     = "";   
      public string           code                   = "";   
      public string           group                  = "";   
      public bool             requiresLogon          = true;
      /// <summary>
      /// Set from the page's codeUnique on import and copied back unchanged to the page's in-memory
      /// field on export.
      /// </summary>
      public string           orginalUniqueCode      = "";   
      public string           title                  = "";   
      public string           description            = "";   
      public string           comments               = "";   
      public string           author                 = "";   
      public string           email                  = "";   
      /// <summary>
      /// Version parts travel as text; versionRevision maps to the page's build number, not to its
      /// revision string.
      /// </summary>
      public string           versionMajor           = "";
      public string           versionMinor           = "";
      public string           versionRevision        = "";
      public string           imageUrl               = "";   
      public string           backgroundColor        = "";   
      public string           tileBackgroundColor    = "";   

      public string           winBorderStyle         = "";   
      public string           styleColor             = "";   
      public string           styleAttr              = "";   
      /// <summary>
      /// Defaults for an object exported without these values set; import replaces them with the
      /// page's grid values.
      /// </summary>
      public int              gridSize               = 10;   
      public int              gridGapVert            = 7;    
      public int              gridGapHorz            = 7;    
      public bool             gridPackVert           = false;
      public bool             gridPackHorz           = false;    
      public bool             gridResponsive         = true; 
      public int              marginTop              = 3;    
      public int              marginLeft             = 3;    
      public float            zoom                   = 1.0f;

      public List<TileItemJson>  tileList            = new List<TileItemJson>();

      ///--------------------------------------------------------------------
      /// <summary>
      ///   Constructor
      /// </summary>
      ///--------------------------------------------------------------------
      public PageItemJson()
      {
      }

      ///--------------------------------------------------------------------
      /// <summary>
      ///   Export Transfer Item
      /// </summary>
      /// <param name="rootUrl"></param>
      /// <param name="pageItem"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public bool TransferExport( string rootUrl, PageItem pageItem )
      {
         // Code, group and title are trimmed on the way in. The string fields must be non-null,
         // because Trim or ToLower is called on them.
         pageItem.code             = this.code.Trim();
         pageItem.group            = this.group.Trim();
         pageItem.orginalUniqueCode = this.orginalUniqueCode;

         // A page without a security object gets a new one, so requiresLogon has an object to be
         // stored on.
         if ( pageItem.security == null ) { pageItem.security = new galrarix.Query.Publish.Security(); }

         pageItem.security.requiresLogon                = requiresLogon;

         pageItem.title            = this.title.Trim();
         pageItem.description      = this.description;
         pageItem.comments         = this.comments;
         pageItem.author           = this.author;
         pageItem.email            = this.email;
         // The revision string is cleared and the number from versionRevision goes to build, so
         // revision text reaches the page only as a build number.
         pageItem.version.major    = galrarix.Library.Data.ValInt(  this.versionMajor.Trim() );
         pageItem.version.minor    = galrarix.Library.Data.ValInt(  this.versionMinor.Trim() );
         pageItem.version.revision = "";
         pageItem.version.build    = galrarix.Library.Data.ValInt(  this.versionRevision.Trim() );
         // The image URL is adjusted to the root URL; TransferImport uses the matching FromRoot
         // call.
         pageItem.imageUrl         = galrarix.Library.Data.UrlRestAdjustToRoot( rootUrl, this.imageUrl );

         pageItem.backgroundColor     = backgroundColor;
         pageItem.tileBackgroundColor = tileBackgroundColor;
         pageItem.winBorderStyle      = winBorderStyle;
         // The value "default" means no setting and is stored as empty. This check trims first,
         // while the two below only lowercase, so " Default" is cleared here but kept for
         // styleColor.
         if (pageItem.winBorderStyle.Trim().ToLower().Equals("default")) { pageItem.winBorderStyle = ""; }

         pageItem.styleColor          = styleColor;
         if ( pageItem.styleColor.ToLower().Equals("default") ) { pageItem.styleColor = ""; }

         pageItem.styleAttr         = styleAttr;
         if (pageItem.styleAttr.ToLower().Equals("default")) { pageItem.styleAttr = ""; }

         pageItem.grid.size         = gridSize;
         pageItem.grid.gapVert      = gridGapVert;
         // Out-of-range gaps fall back to 0, not to the default of 7: gridGapVert 150 becomes 0,
         // while 100 is kept.
         if ( pageItem.grid.gapVert < 0 || pageItem.grid.gapVert > 100 ) { pageItem.grid.gapVert = 0; }

         pageItem.grid.gapHorz      = gridGapHorz;
         if ( pageItem.grid.gapHorz < 0 || pageItem.grid.gapHorz > 100 ) { pageItem.grid.gapHorz = 0; }

         pageItem.grid.packVert     = gridPackVert;
         pageItem.grid.packHorz     = gridPackHorz;
         
         pageItem.grid.responsive   = gridResponsive;
         pageItem.grid.marginTop    = marginTop;
         // Margins are accepted from -1000 to 1000; outside that range they become 0.
         if ( pageItem.grid.marginTop < -1000 || pageItem.grid.marginTop > 1000 ) { pageItem.grid.marginTop = 0; }

         pageItem.grid.marginLeft   = marginLeft;
         if ( pageItem.grid.marginLeft < -1000 || pageItem.grid.marginLeft > 1000 ) { pageItem.grid.marginLeft = 0; }

         pageItem.grid.zoom         = this.zoom;
         // Only a negative zoom is reset to 1.0 here; zero passes through, although import turns
         // zero into 1.0.
         if ( pageItem.grid.zoom < 0.0f ) { pageItem.grid.zoom = 1.0f; }

         // The page's tile list is replaced rather than merged, so tiles missing from tileList are
         // dropped and each exported tile is a new TileItem.
         pageItem.items = new List<TileItem>();
         foreach ( TileItemJson titemJson in this.tileList )
         {
            TileItem   titem = new TileItem();
            titemJson.TransferExport( rootUrl, titem );
            pageItem.items.Add( titem );
         }

         return true;
      }
      ///--------------------------------------------------------------------
      /// <summary>
      ///   Import Transfer Item
      /// </summary>
      /// <param name="rootUrl"></param>
      /// <param name="pageItem"></param>
      /// <returns></returns>
      ///--------------------------------------------------------------------
      public bool TransferImport( string rootUrl, PageItem pageItem )
      {
         this.code            = pageItem.code;
         this.group           = pageItem.group;
         // Records codeUnique, for example "Sales.Daily", so the page's unique code at import time
         // travels with the JSON.
         this.orginalUniqueCode = pageItem.codeUnique;

         // This method also changes the source page: a missing security object is created here,
         // and a non-empty revision string is moved into build below.
         if ( pageItem.security == null ) { pageItem.security = new galrarix.Query.Publish.Security(); }

         this.requiresLogon   = pageItem.security.requiresLogon;

         this.title           = pageItem.title;
         this.description     = pageItem.description;
         this.comments        = pageItem.comments;
         this.author          = pageItem.author;
         this.email           = pageItem.email;
         this.versionMajor    = pageItem.version.major.ToString();
         this.versionMinor    = pageItem.version.minor.ToString();
         // Example: revision "12" with build 3 becomes build 12 with revision "", so
         // versionRevision reads "12".
         if ( pageItem.version.revision.Length > 0 ) 
         { 
            pageItem.version.build = galrarix.Library.Data.ValInt( pageItem.version.revision ); 
            pageItem.version.revision = "";
         }
         this.versionRevision = pageItem.version.build.ToString();
         this.imageUrl        = galrarix.Library.Data.UrlRestAdjustFromRoot( rootUrl, pageItem.imageUrl );

         this.gridSize        = pageItem.grid.size;
         this.gridGapVert     = pageItem.grid.gapVert;
         this.gridGapHorz     = pageItem.grid.gapHorz;
         this.gridPackVert    = pageItem.grid.packVert;
         this.gridPackHorz    = pageItem.grid.packHorz;
         this.gridResponsive  = pageItem.grid.responsive;
         this.marginTop       = pageItem.grid.marginTop;
         this.marginLeft      = pageItem.grid.marginLeft;
         this.zoom            = pageItem.grid.zoom;
         // A zero or negative zoom is sent as 1.0.
         if ( this.zoom <= 0.0f ) { this.zoom = 1.0f; }

         this.backgroundColor     = pageItem.backgroundColor;
         // winBorderStyle is copied as it is, while the two style values below lose a "default"
         // setting.
         this.winBorderStyle      = pageItem.winBorderStyle;
         this.tileBackgroundColor = pageItem.tileBackgroundColor;
         this.styleColor          = pageItem.styleColor;
         if (this.styleColor.ToLower().Equals("default")) { this.styleColor = ""; }
         this.styleAttr           = pageItem.styleAttr;
         if (this.styleAttr.ToLower().Equals("default")) { this.styleAttr = ""; }

         // The tile list is rebuilt from scratch, in the page's tile order.
         this.tileList        = new List<TileItemJson>();
         foreach ( TileItem titem in pageItem.items ) 
         {
            TileItemJson   titemJson = new TileItemJson();
            titemJson.TransferImport( rootUrl, titem );
            tileList.Add( titemJson );
         }

         return true;
      }


   }
}
