/*
 * Flat, JSON-friendly form of a dash tile that copies values to and from a TileItem and its nested
 * title, position and content parts. TransferExport writes this object's values into a given
 * TileItem, and TransferImport fills this object from one. In both directions, content URLs pass
 * through Data's root-adjust helpers with rootUrl. Both methods always return true.
 */
namespace galrarix.Schema.Dash
{
    using System;
    using Library;

    public class TileItemJson
    {
        /// <summary>
        /// Neither transfer method reads or writes index, id, winId, IsIframe or ordinal, and the
        /// tile's ID is not copied either.
        /// </summary>
        public int index;
        public string id = "";
        public string winId;
        public string category;
        public string code;
        public string description = "";
        public string title = "";
        public int titleHeight;
        public bool titleBold;
        public string titleBackground = "";
        public string titleForeColor = "";
        public string backgroundColor = "";
        public bool fitToSize = true;
        public float zoom = 1;
        public bool onTop = false;
        public string tileBorderStyle = "";
        public bool showScrollBars;
        public int rowSelectLevel;
        public bool titleHide;
        public bool descHide;
        public bool headerFreeze;
        public string comments = "";
        public int initTop;
        public int initLeft;
        public int initWidth;
        public int initHeight;
        public int initHeightExpanded;
        public string windowState = "";
        public string contentUrl;
        public string contentUrlParams;
        public string contentExpandedUrl;
        public string contentExpandedUrlParams;
        public string contentHtml;
        public bool IsIframe;
        public int ordinal;

        /// <summary>
        /// Transfer from JSON format to md Tile object
        /// </summary>
        public bool TransferExport(string rootUrl, TileItem tileItem)
        {
            // Trim is called on category and code, so both must be non-null before export; the
            // other strings are copied as they are.
            tileItem.category = category.Trim();
            tileItem.code = code.Trim();
            tileItem.title = title;
            tileItem.description = description;
            tileItem.comments = comments;
            tileItem.titleAttri.height = titleHeight;
            tileItem.titleAttri.backgroundColor = titleBackground;
            tileItem.titleAttri.foreColor = titleForeColor;
            tileItem.titleAttri.bold = titleBold;
            tileItem.backgroundColor = backgroundColor;
            tileItem.fitToSize = fitToSize;
            tileItem.zoom = zoom;
            tileItem.onTop = onTop;
            tileItem.tileBorderStyle = tileBorderStyle;
            tileItem.showScrollBars = showScrollBars;
            tileItem.rowSelectLevel = rowSelectLevel;
            tileItem.titleHide = titleHide;
            tileItem.descHide = descHide;
            tileItem.headerFreeze = headerFreeze;
            tileItem.position.initTop = initTop;
            tileItem.position.initLeft = initLeft;
            tileItem.position.initWidth = initWidth;
            tileItem.position.initHeight = initHeight;
            tileItem.position.initHeightExpanded = initHeightExpanded;
            tileItem.position.windowState = windowState;
            // Both URLs go through Data.UrlRestAdjustToRoot with rootUrl. Of the two parameter
            // strings, only the expanded one goes through it; contentUrlParams is copied
            // unchanged.
            tileItem.content.url = Data.UrlRestAdjustToRoot(rootUrl, contentUrl);
            tileItem.content.urlParams = contentUrlParams;
            tileItem.content.urlExpanded = Data.UrlRestAdjustToRoot(rootUrl, contentExpandedUrl);
            tileItem.content.urlExpandedParms = Data.UrlRestAdjustToRoot(rootUrl, contentExpandedUrlParams);
            tileItem.content.html = contentHtml;
            return true;
        }

        /// <summary>
        /// Transfer from md Tile object to JSON format
        /// </summary>
        public bool TransferImport(string rootUrl, TileItem tileItem)
        {
            // No trimming on this side: values are copied exactly as stored on the tile.
            category = tileItem.category;
            code = tileItem.code;
            title = tileItem.title;
            titleHeight = tileItem.titleAttri.height;
            titleBackground = tileItem.titleAttri.backgroundColor;
            titleForeColor = tileItem.titleAttri.foreColor;
            titleBold = tileItem.titleAttri.bold;
            backgroundColor = tileItem.backgroundColor;
            fitToSize = tileItem.fitToSize;
            zoom = tileItem.zoom;
            onTop = tileItem.onTop;
            tileBorderStyle = tileItem.tileBorderStyle;
            showScrollBars = tileItem.showScrollBars;
            rowSelectLevel = tileItem.rowSelectLevel;
            titleHide = tileItem.titleHide;
            descHide = tileItem.descHide;
            headerFreeze = tileItem.headerFreeze;
            description = tileItem.description;
            comments = tileItem.comments;
            initTop = tileItem.position.initTop;
            initLeft = tileItem.position.initLeft;
            initWidth = tileItem.position.initWidth;
            initHeight = tileItem.position.initHeight;
            initHeightExpanded = tileItem.position.initHeightExpanded;
            windowState = tileItem.position.windowState;
            // Data.UrlRestAdjustFromRoot is applied here to contentUrlParams but not to
            // contentExpandedUrlParams, which is copied unchanged.
            contentUrl = Data.UrlRestAdjustFromRoot(rootUrl, tileItem.content.url);
            contentUrlParams = Data.UrlRestAdjustFromRoot(rootUrl, tileItem.content.urlParams);
            contentExpandedUrl= Data.UrlRestAdjustFromRoot(rootUrl, tileItem.content.urlExpanded);
            contentExpandedUrlParams = tileItem.content.urlExpandedParms;
            contentHtml = tileItem.content.html;
            return true;
        }
    }
}
