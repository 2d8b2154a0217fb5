/*
 * Turns named icons from the shared library's icon set into WPF BitmapImage objects and keeps them
 * in simple key/image lists. Icon.GetIcon does the conversion. ImageListItem calls it once when it
 * is built, so each item holds its image from construction on. ImageList.GetStandardSet builds a
 * fresh list of items for a fixed set of keys, and ImageList.Find looks one up by key. Other
 * controls in this document, such as the tree items and the grid icon selector, hold such a list
 * and call Find to set an Image source.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.ComponentModel;

using galrarix.Library;

namespace galrarix.Wpf.Windows.Library
{
/// <summary>
/// Holds only a static method; it bridges System.Drawing icons to WPF imaging.
/// </summary>
public class Icon {
    /// <summary>
    /// Fetches the System.Drawing.Icon for the key and has the type converter registered for that
    /// icon type serialize it to a byte array. The bytes are then wrapped in a MemoryStream and
    /// decoded as a BitmapImage. If the library lookup yields null, icon2.GetType() throws a
    /// NullReferenceException. Nothing is caught here, so any failure reaches the caller.
    /// </summary>
    public static BitmapImage GetIcon( string key )
    {
        //  ---------------------------------------------------
        //  get icon from main apps 16x16 system icon set
        //  convert into BitmapImage format for WPF usage

        System.Drawing.Icon icon2 = galrarix.Library.Icons.GetIcon( key );

        //  convert into bitmap drawing class then to bitmap image class

        MemoryStream memstream = new MemoryStream( (byte[])TypeDescriptor.GetConverter( icon2.GetType() ).ConvertTo( icon2, typeof( byte[] ) ) );

        // StreamSource may only be set between BeginInit and EndInit, and setting it after EndInit
        // throws; the image takes its data from the stream once EndInit runs.
        BitmapImage b = new BitmapImage();
        b.BeginInit();
        b.StreamSource = memstream;
        b.EndInit();

        //  return bitmap image

        return b;
    }
}

/// <summary>
/// A key paired with its WPF image; the image is produced in the constructor, not on first use.
/// </summary>
public class ImageListItem
{
    /// <summary>
    /// The decoded image for key, assigned once in the constructor.
    /// </summary>
    public BitmapImage image;
    /// <summary>
    /// The match key for ImageList.Find, compared case-sensitively.
    /// </summary>
    public string key = "";

    public ImageListItem( string key )
    {
        this.key = key;
        // Any exception thrown by Icon.GetIcon escapes this constructor, so one failing key makes
        // a whole GetStandardSet call fail.
        this.image = Icon.GetIcon( key );
    }
}

//  designed to resemble .NET image list as much as possible

public static class ImageList
{
    /// <summary>
    /// A linear scan that returns the first item whose key equals the given key by ordinal,
    /// case-sensitive comparison. It returns null when nothing matches, including for an empty
    /// list. A null key or a null list throws NullReferenceException. For example, "Folderopen"
    /// does not match the item keyed "FolderOpen".
    /// </summary>
    public static ImageListItem Find( string key, List<ImageListItem> imageList )
    {
        // Scans in list order, so if a list held two items with the same key, the earlier one
        // would win.
        for( int i = 0; i < imageList.Count; i = i + 1 ) { if( key.Equals( imageList[i].key ) ) { return imageList[i]; } }
        return null;
    }
    
    /// <summary>
    /// Delegates to the sized overload with 16.
    /// </summary>
    public static List<ImageListItem> GetStandardSet() { return GetStandardSet( 16 ); }
    
    /// <summary>
    /// Builds a new list on every call, so every call converts every listed icon again. Because
    /// each item decodes its image during construction, the cost grows with the number of keys.
    /// Callers that need the set repeatedly should keep the returned list.
    /// </summary>
    public static List<ImageListItem> GetStandardSet( int iconSize )
    {
        // Key order here only affects the order Find scans in. A failing icon lookup for any key
        // propagates out of this call.
        return new List<ImageListItem>()
        {
            //  --------------------------
            //  common icons
            //  --------------------------

            new ImageListItem( "FolderOpen" ),
            new ImageListItem( "FolderClosed" ),
            new ImageListItem( "Product" ),
            new ImageListItem( "JalraNex" ),
            new ImageListItem( "Table" ),
            new ImageListItem( "Tables" ),
            new ImageListItem( "TableWriteback" ),
            new ImageListItem( "TableShared" ),
            new ImageListItem( "View" ),
            new ImageListItem( "Join" ),
            new ImageListItem( "Field" ),
            new ImageListItem( "Field_String" ),
            new ImageListItem( "Field_Text" ),
            new ImageListItem( "Field_Currency" ),
            new ImageListItem( "Field_Date" ),
            new ImageListItem( "Field_DateTime" ),
            new ImageListItem( "Field_Time" ),
            new ImageListItem( "Field_Number" ),
            new ImageListItem( "Field_Period" ),
            new ImageListItem( "Field_Percent" ),
            new ImageListItem( "Field_ID" ),
            new ImageListItem( "Field_XML" ),
            new ImageListItem( "Field_YesNo" ),
            new ImageListItem( "Field_Boolean" ),
            new ImageListItem( "Field_Picture" ),
            new ImageListItem( "Field_Sound" ),
            new ImageListItem( "Global" ),
            new ImageListItem( "User" ),
            new ImageListItem( "UserWindows" ),
            new ImageListItem( "UserAdd" ),
            new ImageListItem( "UserGroup" ),
            new ImageListItem( "Lookup" ),
            new ImageListItem( "LookupFixed" ),
            new ImageListItem( "LookupHierarchy" ),
            new ImageListItem( "LookupHierarchyLazy" ),
            new ImageListItem( "LookupSQL" ),
            new ImageListItem( "Dictionary" ),
            new ImageListItem( "Solutions" ),
            new ImageListItem( "Processes" ),
            new ImageListItem( "ProcessSystem" ),
            new ImageListItem( "ProcessCustom" ),
            new ImageListItem( "ProcessClientSide" ),
            new ImageListItem( "Database" ),
            new ImageListItem( "ConnTemplate" ),
            new ImageListItem( "Connection" ),
            new ImageListItem( "ConnEnabled" ),
            new ImageListItem( "ConnDisabled" ),
            new ImageListItem( "ConnError" ),
            new ImageListItem( "Navigate_Beginning" ),
            new ImageListItem( "Navigate_Bottom" ),
            new ImageListItem( "Navigate_Down" ),
            new ImageListItem( "Navigate_End" ),
            new ImageListItem( "Navigate_Left" ),
            new ImageListItem( "Navigate_Left2" ),
            new ImageListItem( "Navigate_Right" ),
            new ImageListItem( "Navigate_Right2" ),
            new ImageListItem( "Navigate_Top" ),
            new ImageListItem( "Navigate_Up" ),
            new ImageListItem( "Property" ),
            new ImageListItem( "Close" ),
            new ImageListItem( "RadioOptionOn" ),
            new ImageListItem( "RadioOptionOff" ),
            new ImageListItem( "Attribute" ),
            new ImageListItem( "Row" ),
            new ImageListItem( "Column" ),
            new ImageListItem( "Delete" ),
            new ImageListItem( "Error" ),
            new ImageListItem( "Refresh" ),
            new ImageListItem( "SortAscending" ),
            new ImageListItem( "SortDescending" ),
            new ImageListItem( "StatusBrown" ),
            new ImageListItem( "StatusGrey" ),
            new ImageListItem( "StatusRed" ),
            new ImageListItem( "StatusYellow" ),
            new ImageListItem( "StatusOrange" ),
            new ImageListItem( "StatusGreen" ),
            new ImageListItem( "StatusBlue" ),
            new ImageListItem( "TriangleUp" ),
            new ImageListItem( "TriangleDown" ),
            new ImageListItem( "Expression" ),
            new ImageListItem( "IncludeFile" ),
            new ImageListItem( "File" ),
            new ImageListItem( "Script" ),
            new ImageListItem( "ScriptCSharp" ),
            new ImageListItem( "ScriptVBasic" ),
            new ImageListItem( "VisualStudio" ),
            new ImageListItem( "SQL" ),
            new ImageListItem( "StateValueBuffer" ),
            new ImageListItem( "StateValueSQL" ),
            new ImageListItem( "Setup" ),
            new ImageListItem( "Debug" ),
            new ImageListItem( "Information" ),
            new ImageListItem( "Printer" ),
            new ImageListItem( "Find" ),
            new ImageListItem( "QueryModeAggregation" ),
            new ImageListItem( "QueryModeSummaryReport" ),
            new ImageListItem( "QueryModeDetailedReport" ),
            new ImageListItem( "QueryModeReference" ),
            new ImageListItem( "QueryModeLookup" ),
            new ImageListItem( "Company" ),
            new ImageListItem( "Filter" ),
            new ImageListItem( "Import" ),
            new ImageListItem( "Export" ),
            new ImageListItem( "Form_Blue" ),
            new ImageListItem( "Form_Green" ),
            new ImageListItem( "Form_Yellow" ),
            new ImageListItem( "Form_Red" ),
            new ImageListItem( "Document" ),
            new ImageListItem( "Document2" ),
            new ImageListItem( "Chart" ),
            new ImageListItem( "Window" ),
            new ImageListItem( "Window_Dialog" ),
            new ImageListItem( "Window_Edit" ),
            new ImageListItem( "Window_Application" ),
            new ImageListItem( "Window_Gear" ),
            new ImageListItem( "Window_New" ),
            new ImageListItem( "Window_Preferences" ),
            new ImageListItem( "Window_Sidebar" ),
            new ImageListItem( "QueryBuilder" ),
            new ImageListItem( "DrillLink" ),
            new ImageListItem( "Clock" ),
            new ImageListItem( "ClockAlarm" ),
            new ImageListItem( "History" ),
            new ImageListItem( "Preferences" ),
            new ImageListItem( "Worker" ),
            new ImageListItem( "Bookmark" ),
            new ImageListItem( "Factory" ),
            new ImageListItem( "Copy" ),
            new ImageListItem( "ArrowDownBlue" ),
            new ImageListItem( "ArrowUpBlue" ),
            new ImageListItem( "ArrowLeftBlue" ),
            new ImageListItem( "ArrowRightBlue" ),
            new ImageListItem( "ArrowDownGreen" ),
            new ImageListItem( "ArrowUpGreen" ),
            new ImageListItem( "ArrowLeftGreen" ),
            new ImageListItem( "ArrowRightGreen" ),
            new ImageListItem( "ArrowDownRed" ),
            new ImageListItem( "ArrowUpRed" ),
            new ImageListItem( "ArrowLeftRed" ),
            new ImageListItem( "ArrowRightRed" ),
            new ImageListItem( "ArrowDownRound" ),
            new ImageListItem( "ArrowUpRound" ),
            new ImageListItem( "ArrowLeftRound" ),
            new ImageListItem( "ArrowRightRound" ),
            new ImageListItem( "AttributeNew" ),
            new ImageListItem( "Clipboard" ),
            new ImageListItem( "Cut" ),
            new ImageListItem( "Link" ),
            new ImageListItem( "Plus" ),
            new ImageListItem( "Transform" ),
        };
    }
}
}
