/*
 * Turns the loaded workbook into JavaScript text for a browser spreadsheet client, and builds the
 * list of drawings for the current worksheet. SheetsToJson first loads table info for every sheet
 * SheetSkip does not reject. It then serializes each sheet, putting any sheet named mdStorage
 * last. Finally it rewrites the cell references of writeback storage items, so table column
 * references become named ranges and textbox names shared by several sheets are tied to one sheet.
 * SheetIndexGet and SheetNameGet set the shared current sheet _ws, which SheetDrawingJson and
 * SheetListAndSheetRowColCountGet read, so one of them must run first. SheetDrawingJson walks the
 * raw drawing XML in order and pairs each anchor with the EPPlus drawing at the same position. It
 * records pictures, charts and action shapes in the shared collections and returns a drawings
 * array fragment.
 */
using System;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using System.Text;
using galrarix.Library;
using OfficeOpenXml.Style;
using galrarix.Debug;
using galrarix.Eval;
using System.Xml;
using OfficeOpenXml.DataValidation;
namespace galrarix.Library

{
    public partial class KendoExcelLib
    {
        #region public

        /// <summary>
        /// convert all sheets to json output, _excel, and _wb must be loaded before using these method
        /// </summary>
        /// <returns></returns>
        public string SheetsToJson()
        {
            // Any exception during the export is logged under Error/SheetsToJson and the whole
            // result becomes an empty string, so callers get either the full script or nothing.
            try
            {
                // With no workbook loaded the method returns an empty string instead of throwing,
                // which callers see exactly like a failed export.
                if (_excel == null || _wb == null) return "";

                // sastr collects the final script body; 100000 is only an initial capacity and the
                // builder grows beyond it as needed.
                StringBuilder sastr = new StringBuilder(100000);
                // Holds the comma-joined objects returned by SheetToJson, one per exported sheet,
                // which are later wrapped in the _sheetsObj array.
                StringBuilder sheets = new StringBuilder(100000); // array in javascript that holds all worksheets
                // Set when a sheet named mdStorage is met, so that sheet can be emitted after all
                // the other sheets in a second pass.
                bool mdStorageStart = false;
                int i;
                //prescan for tables in all wsd so Table info is present for column name to get converted to value

                for (i = 0; i < _wb.Worksheets.Count; i++)
                {
                    // Skipped sheets get neither table loading nor output; SheetIndexGet points
                    // _ws at sheet i before SheetTablesLoad is called for it.
                    if (SheetSkip(i)) continue;
                    SheetIndexGet(i);
                    // This full pass finishes before any sheet is serialized, so a formula on one
                    // sheet can be resolved against a table defined on a later sheet.
                    SheetTablesLoad();
                }
                //process sheets.
                sastr.Append("\nvar _sheetsObj=[\n");
                // Reset before the pass that decides whether an mdStorage sheet has to be emitted
                // last.
                mdStorageStart = false;

                for (i = 0; i < _wb.Worksheets.Count; i++)
                {
                    if (SheetSkip(i)) continue;
                    SheetIndexGet(i);
                    //Check to see if mdStorage is needed
                    if (_ws.Name.Equals("mdStorage", StringComparison.OrdinalIgnoreCase))
                    {
                        // The name match ignores case, so MDStorage is held back as well; this
                        // sheet is not added to the array in this pass.
                        mdStorageStart = true;
                    }
                    else
                    {
                        // A comma is written only between entries and never before the first one,
                        // so the array text stays well formed.
                        if (sheets.Length > 0)
                            sheets.Append(",");
                        // Called right after SheetIndexGet(i) has set _ws to sheet i.
                        sheets.Append(SheetToJson(null)); // all worksheets except mdStorage
                    }
                }
                // This pass scans every sheet without calling SheetSkip and appends each sheet
                // named mdStorage, so mdStorage always follows all the other sheets in the array.
                if (mdStorageStart)
                {
                    for (i = 0; i < _wb.Worksheets.Count; i++)
                    {
                        // This moves _ws through every sheet in turn; after the loop, _ws is left
                        // on the last worksheet.
                        SheetIndexGet(i);
                        if (_ws.Name.Equals("mdStorage", StringComparison.OrdinalIgnoreCase))
                        {
                            if (sheets.Length > 0)
                                sheets.Append(",");
                            sheets.Append(SheetToJson(null)); // mdStorage
                        }
                    }
                }

                // Closes the array; for example, two sheets give "\nvar
                // _sheetsObj=[\n{...},{...}]\n".
                sastr.Append(sheets + "]\n");
                // Each storage item in Writeback mode has its writeback description normalized
                // here and is then stored back as JSON in item.data.
                foreach (ExcelKendoUiStorageItem item in _storage.items)
                {
                    // Items in any other mode keep their data unchanged.
                    if (item.mode != "Writeback") continue;
                    // item.tag points to the ExcelKendoUiWritebackItem instance
                    ExcelKendoUiWritebackItem writebackItem = item.tag as ExcelKendoUiWritebackItem;  // will be null for other types
                    // A Writeback item whose tag is not a writeback object is left as it was.
                    if (writebackItem != null)
                    {
                        // use writebackItem for new output from VBA                           
                        //Tables can be used instead of direct cell references, but any fomula (like upper(table[field])) need to have named ranges added to consolidate what they are referencing, 
                        //and so therefore "[field]" never appears as cell.cellRef.  Only name ranges can.
                        ExcelKendoUiWritebackColumnItem firstCellWritebackColumnItem = null;
                        ExcelKendoUiWritebackColumnItem firstCellTableWritebackColumnItem = null;// if there is no isDriver, then first cell found in a table will be used for writeback determination
                        // Holds the first usable cell reference, taken after any table rewrite;
                        // step 4 of the textbox matching below looks it up as a named range.
                        string firstCellAddressForDeterminingSheetByNamedRange = ""; //if there is no isDriver, then first cell found in a table will be used for writeback determination
                        foreach (ExcelKendoUiWritebackColumnItem wci in writebackItem.columns)
                        {
                            bool tableRefPresent = false;
                            // A column cell is processed when its reference lacks a colon, lacks a
                            // dollar sign or contains a bracket, so only references with both a
                            // colon and a dollar sign and no bracket, such as $A$1:$B$2, are left
                            // alone.
                            if (wci.cell != null && (!wci.cell.cellRef.Contains(":") || !wci.cell.cellRef.Contains("$") || wci.cell.cellRef.Contains("[")))
                            {
                                if (wci.cell.cellRef.Contains("["))
                                {
                                    tableRefPresent = true;
                                    // Only the first table-based column is remembered; it becomes
                                    // the driver later if no column is marked isDriver.
                                    if (firstCellTableWritebackColumnItem == null)
                                        firstCellTableWritebackColumnItem = wci;
                                    wci.cell.cellRef = _tables.FormulaAdjustNamedRanges(wci.cell.cellRef, -1);// The first ROW of table is used to create NAMED RANGE for each Table[Column-Name] usage if not already there, add in place of Table[Column-Name]
                                    //NEW 2022-01-13  Strange issue on Linux, room sheet names (valid or not) were not qouted in NameRangeList.  This will address this issue.
                                    if (wci.cell.cellRef.Contains("'") && !wci.cell.cellRef.StartsWith("'"))
                                        wci.cell.cellRef = "'" + wci.cell.cellRef.Replace("'", "") + "'";
                                }
                                // For a table column this records the named range that replaced
                                // Table[Column], because the rewrite above has already run.
                                if (firstCellAddressForDeterminingSheetByNamedRange.Length == 0)
                                    firstCellAddressForDeterminingSheetByNamedRange = wci.cell.cellRef; // used for writeback determination when no cell is isDriver=true
                            }
                            // If several columns are marked isDriver, the last one wins, because
                            // each match overwrites the previous one.
                            if (wci.isDriver)
                                firstCellWritebackColumnItem = wci;
                        }
                        if (firstCellWritebackColumnItem == null && firstCellTableWritebackColumnItem != null) // if there is no isDriver, then first cell found in a table will be used for writeback determination
                        {
                            // Setting isDriver on the fallback column changes the writeback JSON
                            // produced at the end, not just the local variable.
                            firstCellTableWritebackColumnItem.isDriver = true;
                            firstCellWritebackColumnItem = firstCellTableWritebackColumnItem;
                        }




                        // Options get the same table-to-named-range rewrite and the same quote fix
                        // as columns, but they take no part in choosing the driver or the first
                        // address.
                        foreach (ExcelKendoUiWritebackOptionItem woi in writebackItem.options)
                        {
                            if (woi.cell != null && (!woi.cell.cellRef.Contains(":") || !woi.cell.cellRef.Contains("$") || woi.cell.cellRef.Contains("[")))
                            {
                                if (woi.cell.cellRef.Contains("["))
                                {
                                    woi.cell.cellRef = _tables.FormulaAdjustNamedRanges(woi.cell.cellRef, -1);// The first ROW of table is used to create NAMED RANGE for each Table[Column-Name] usage if not already there, add in place of Table[Column-Name]
                                    //NEW 2022-01-13  Strange issue on Linux, room sheet names (valid or not) were not qouted in NameRangeList.  This will address this issue.
                                    if (woi.cell.cellRef.Contains("'") && !woi.cell.cellRef.StartsWith("'"))
                                        woi.cell.cellRef = "'" + woi.cell.cellRef.Replace("'", "") + "'";
                                }
                            }
                        }
                        // Process entries get the same rewrite; a plain name that has neither a
                        // colon nor a dollar sign is then treated as a possible textbox name.
                        foreach (ExcelKendoUiWritebackProcessItem wpi in writebackItem.process)
                        {
                            if (wpi.cell != null && (!wpi.cell.cellRef.Contains(":") || !wpi.cell.cellRef.Contains("$") || wpi.cell.cellRef.Contains("[")))
                            {
                                if (wpi.cell.cellRef.Contains("["))
                                {
                                    wpi.cell.cellRef = _tables.FormulaAdjustNamedRanges(wpi.cell.cellRef, -1);// The first ROW of table is used to create NAMED RANGE for each Table[Column-Name] usage if not already there, add in place of Table[Column-Name]
                                                                                                               //NEW 2022-01-13  Strange issue on Linux, room sheet names (valid or not) were not qouted in NameRangeList.  This will address this issue.
                                    if (wpi.cell.cellRef.Contains("'") && !wpi.cell.cellRef.StartsWith("'"))
                                        wpi.cell.cellRef = "'" + wpi.cell.cellRef.Replace("'", "") + "'";
                                }
                            }

                            //NEW FOR TEXTBOX Type, but not textbox cell ref
                            if (wpi.cell != null && wpi.cell.cellRef.Contains(":") == false && wpi.cell.cellRef.Contains("$") == false) //no colon and no $ should only be a Textbox from Processing column maybe
                            {
                                //only named range or textbox name are left, so need to check to see if it matches the type of group (worksheet name generally) is is missing when not specifed
                                string groupTurnedOnListing = "";
                                // Used as a prefix: every image item whose code starts with the
                                // groomed name plus "_" and whose macro starts with textbox_ is a
                                // candidate, for example Total_Sheet1 and Total_Sheet2 for the
                                // reference Total.
                                string textboxIdStartsWith = Strings.CodeGroomForInvalidChars(wpi.cell.cellRef) + "_";
                                foreach (ExcelKendoUiImageItem ii in _images.items)
                                {
                                    if (ii.code.StartsWith(textboxIdStartsWith) && ii.macro.StartsWith("textbox_"))
                                    {
                                        //textbox cell might not want the defult of test
                                        if (ii.macro.Contains("rows read from the Worksheet"))
                                            ii.macro = "textbox_"; // clear it out!
                                        // Candidates are joined with tabs, so a single match
                                        // contains no tab and several matches can be searched with
                                        // tab delimiters in step 4.
                                        if (groupTurnedOnListing.Length > 0)
                                            groupTurnedOnListing += "\t";
                                        groupTurnedOnListing += ii.code;
                                    }
                                }
                                if (groupTurnedOnListing.Length > 0)
                                {
                                    string groupTurnedOnListingError = "Textbox cannot be mapped to sheet due to duplicate naming on multiple sheets with no writeback named ranges that would help identify the target sheet";
                                    // With exactly one candidate, the reference is replaced
                                    // directly by that textbox code.
                                    if (!groupTurnedOnListing.Contains("\t"))
                                    {
                                        // 1. Only one textbox, when single one found
                                        wpi.cell.cellRef = groupTurnedOnListing;
                                    }
                                    else
                                    {
                                        // When several sheets hold a textbox with this name, three
                                        // steps below try to pick the sheet in order, and an error
                                        // is logged if none of them succeeds.
                                        bool foundMatch = false;

                                        // 2. Check for adjacent writeback (Finds the first)
                                        foreach (ExcelKendoUiImageItem ii in _images.items)
                                        {
                                            // Step 2 takes the first image item whose code equals
                                            // the writeback code and completes the textbox id from
                                            // that item's sheet.
                                            if (ii.macro != null || ii.macro.StartsWith("mdWriteBack", StringComparison.OrdinalIgnoreCase) || ii.macro.StartsWith("mdRunTasks", StringComparison.OrdinalIgnoreCase))
                                            {
                                                if (ii.code.Equals(writebackItem.code, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    foundMatch = true;
                                                    // The result is the prefix plus the groomed sheet
                                                    // name of the matching button, the same form as a
                                                    // candidate code.
                                                    wpi.cell.cellRef = textboxIdStartsWith + Strings.CodeGroomForInvalidChars(ii.sheet);
                                                    break;
                                                }
                                            }
                                        }
                                        // 3. Check for sheetname in button label
                                        if (!foundMatch)
                                        {

                                            // Step 3 looks for an item whose code starts with the
                                            // writeback code plus "_"; the sheet is then left to
                                            // be read, at render time, from the text after
                                            // SheetName_.
                                            foreach (ExcelKendoUiImageItem ii in _images.items)
                                            {
                                                if (ii.macro != null || ii.macro.StartsWith("mdWriteBack", StringComparison.OrdinalIgnoreCase) || ii.macro.StartsWith("mdRunTasks", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    if (ii.code.StartsWith(writebackItem.code + "_", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        foundMatch = true;
                                                        wpi.cell.cellRef = textboxIdStartsWith + "SheetName_"; //concat textbox with sheetname_ prefix, so when render occurs, we can determine the sheet by what is left over after "SheetName_"!
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // 4. Named Range of First Cell Table Column in Writeback
                                        if (!foundMatch)
                                        {
                                            // Step 4 needs the first processed column reference
                                            // from the column loop; without one, the ambiguity
                                            // error is logged.
                                            if (firstCellAddressForDeterminingSheetByNamedRange.Length > 0)
                                            {
                                                // Treats that reference as a named range, for
                                                // example a range created from a Table[Column]
                                                // reference, so that its sheet can be read.
                                                ExcelKendoUiNamedRangeItem nri = _namedRanges.Find(firstCellAddressForDeterminingSheetByNamedRange);
                                                if (nri != null)
                                                {
                                                    // Takes the text before "!" in the range, drops the
                                                    // quotes and grooms it; for example, 'Sales Q1'!$A$2
                                                    // gives the groomed form of Sales Q1.
                                                    string sheetName = Strings.CodeGroomForInvalidChars(Strings.MidZ(nri.cellRange, 0, nri.cellRange.IndexOf("!")).Replace("'", ""));
                                                    // Tabs around both sides make this a whole-entry,
                                                    // case-insensitive match, so Total_Sheet1 does not
                                                    // match inside Total_Sheet10.
                                                    if (("\t" + groupTurnedOnListing + "\t").ToLower().Contains(("\t" + textboxIdStartsWith + sheetName + "\t").ToLower()))
                                                    {
                                                        wpi.cell.cellRef = textboxIdStartsWith + sheetName;
                                                    }
                                                    else
                                                    {
                                                        // The named range points at a sheet that has no
                                                        // textbox with this name.
                                                        ErrorAdd("Writeback", wpi.cell.cellRef, groupTurnedOnListingError);
                                                    }
                                                }
                                                else
                                                {
                                                    //print matching sheet to named range Table[Column] driver that puts sheetname_ before the textbox text to force match!
                                                    try
                                                    {
                                                        // The reference has not changed at this point, so
                                                        // this equals textboxIdStartsWith.
                                                        string textboxTest = Strings.CodeGroomForInvalidChars(wpi.cell.cellRef) + "_";
                                                        string sheetDriver = writebackItem.code;
                                                        // 300 and 50 are passed as given; any non-null
                                                        // result counts as a match, and the reference gets
                                                        // the SheetName_ suffix as in step 3.
                                                        if (SheetsFindSheetNameBasedOnRunTaskWritebackName(sheetDriver, 300, 50) != null)
                                                        {
                                                            wpi.cell.cellRef = textboxTest + "SheetName_";
                                                            foundMatch = true;
                                                        }
                                                        if (!foundMatch)
                                                            ErrorAdd("Writeback", wpi.cell.cellRef, groupTurnedOnListingError);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ErrorAdd("Writeback", wpi.cell.cellRef, groupTurnedOnListingError);
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        // Serializes the adjusted writeback, including any isDriver flag set
                        // above, back into the storage item.
                        item.data = writebackItem.ToJson(false, true);
                    }
                }


                // The shared format, color and message lists are placed ahead of the sheet array
                // in the returned script.
                return _commonFormat.JavascriptListGet() + _commonColor.JavascriptListGet() + _commonMessage.JavascriptListGet() + sastr.ToString();
            }
            catch (Exception ex)
            {
                // Only the exception message is kept; the partial output is discarded.
                ErrorAdd("Error", "SheetsToJson", ex.Message);
                return "";
            }

        }
        /// <summary>
        /// get worksheet by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ExcelWorksheet SheetIndexGet(int index)
        {
            // Returns null and leaves _ws unchanged when no package is loaded.
            if (_excel == null)
                return null;
            // The collection is addressed from 1 here, so a zero-based index of 0 reads the first
            // sheet; the sheet also becomes _ws for later calls on the current sheet.
            _ws = _excel.Workbook.Worksheets[index + 1];
            return _ws;
        }
        /// <summary>
        /// get worksheet by name
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public ExcelWorksheet SheetNameGet(string sheetName)
        {
            if (_excel == null)
                return null;
            // The name match ignores case, and the first match becomes _ws.
            foreach (ExcelWorksheet esheet in _excel.Workbook.Worksheets)
            {
                if (esheet.Name.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    _ws = esheet;
                    return esheet;
                }
            }
            // When no sheet matches, _ws is cleared, so later calls that read _ws see null.
            _ws = null;
            return null;
        }

        /// <summary>
        /// covert pixels to something the Excel properties look for by using a matching code from Help, android, iOS sections on the topic
        /// https://support.microsoft.com/en-us/office/change-the-size-scale-rotation-or-cropping-of-a-picture-or-other-shape-in-office-3b0a020d-7004-4e8e-8daa-f7e73c34ad9d
        /// I could have used _excel.Workbook.DefaultColWidth and _excel.Workbook.DefaultRowHeight too.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public int SheetDrawingOffset(int offset)
        {
            // Converts EMUs to pixels at 9525 EMUs per pixel (96 dpi), truncating toward zero; for
            // example, 95250 gives 10 and 9524 gives 0.
            return (int)(((double)offset) / ((double)9525));
        }
        /// <summary>
        /// get array of drawing objects
        /// </summary>
        /// <returns></returns>
        public string SheetDrawingJson()
        {
            // Any exception is logged both as a Drawing error for the sheet and to the debug log,
            // and the sheet then gets no drawings output.
            try
            {
                StringBuilder sb = new StringBuilder(5000);
                // These totals are reset on every call, so they describe only the current _ws.
                _images.maxRow = 0;
                _images.maxCol = 0;
                _images.actionCount = 0;
                // The raw drawing XML is read so that each anchor keeps its document order, which
                // is then matched by position to the EPPlus drawing list.
                XmlNodeList wsDr = _ws.Drawings.DrawingXml.GetElementsByTagName("xdr:wsDr");
                if (wsDr.Count >= 1) // Will only be one worksheet
                {
                    // imgIndex counts the anchors seen so far, skipped ones included, so it stays
                    // aligned with positions in _ws.Drawings.
                    int imgIndex = 0;
                    foreach (XmlElement drawingsChild in wsDr[0].ChildNodes)
                    {
                        string image = "";
                        // A value of -1 marks an anchor that was never matched to a drawing;
                        // fromRow or fromCol below zero selects the B2 fallback later.
                        int fromRow = -1, fromRowOff = -1, toRow = -1, toRowOff = -1;
                        int fromCol = -1, fromColOff = -1, toCol = -1, toColOff = -1;
                        double fromPixelX = 0;
                        double toPixelX = 0;
                        double fromPixelY = 0;
                        double toPixelY = 0;

                        string colorBack = "#4F81BD";  //default
                        string colorFor = "white";
                        string borderColor = "";
                        int borderWidth = 0;
                        string macro = "";
                        string original = "";
                        string id = "";
                        string idImage = "";
                        string textLink = "";
                        // Only anchors that contain a shape element have their macro, colors and
                        // text read; pictures and charts go straight to position matching.
                        XmlNodeList spList = drawingsChild.GetElementsByTagName("xdr:sp");
                        if (spList.Count > 0)
                        {
                            XmlNode spNode = spList.Item(0);
                            string spXml = spNode.InnerXml;
                            if (spNode.Attributes["macro"] != null)
                                macro = spNode.Attributes["macro"].Value;
                            if (spNode.Attributes["textlink"] != null)
                                textLink = spNode.Attributes["textlink"].Value;

                            string answer = "";
                            //Fill
                            colorBack = Data.XlColorSchemeColorToHtml(spXml, "#4F81BD", "", "<a:ln");

                            //Linestyle very light border
                            string forwardColorScheme = "";
                            // Extracts the <a:ln> line block; its color becomes the border color
                            // and its w attribute the border width.
                            if (Strings.FindBlock("<a:ln", "</a:ln>", ref spXml, out forwardColorScheme, out answer))
                            {
                                borderColor = Data.XlColorSchemeColorToHtml(forwardColorScheme, "", "", "");
                                //A Photo will not have this, so no borderColor will be found
                                string lnSize = forwardColorScheme;
                                if (Strings.FindBlock(true, " w=\"", "\"", ref lnSize, out forwardColorScheme, out answer))
                                {
                                    // The width is given in EMUs; for example, w="19050" becomes 2
                                    // pixels.
                                    borderWidth = SheetDrawingOffset(Data.ValInt(answer.Replace("\"", "")));
                                    if (borderWidth < 0)
                                        borderWidth = 0;
                                }
                            }


                            //NEW FOR macro that starts with _xll (Textbox), that is no macro found, don't do any Macro Link processing???  Maybe just mde it a text box!
                            if (string.IsNullOrEmpty(macro))
                            {
                                // A shape with no macro whose fill is missing or the default blue
                                // is restyled as a white box with black text, with a silver border
                                // when none was found.
                                if (colorBack.Length == 0 || colorBack.Equals("#4F81BD", StringComparison.OrdinalIgnoreCase))
                                {
                                    colorBack = "#ffffff"; //May need to make sure colorFor is also not set!
                                    colorFor = "#000000";  //May need to make sure colorFor is also not set!
                                    if (borderColor.Length == 0)  //May need to make sure colorFor is also not set!
                                        borderColor = "#C0C0C0";
                                }
                                macro = "textbox";
                            }
                            else
                            {
                                // Only macros containing _xll.md are kept, with _xll. removed, so
                                // _xll.mdWriteBack becomes mdWriteBack; any other macro skips this
                                // anchor but still advances imgIndex.
                                if (macro.Contains("_xll.md")) //Only want macros that are finding our efforts!
                                    macro = macro.Replace("_xll.", ""); // Name has to start with md... to pass the if (macro.StartsWith("md")) check
                                else
                                {
                                    imgIndex++;
                                    continue;
                                }
                            }

                            XmlNodeList cVNodeList = drawingsChild.GetElementsByTagName("xdr:txBody");
                            try
                            {
                                if (cVNodeList.Count > 0)
                                {
                                    // The full inner text is the fallback; when paragraphs exist
                                    // they are joined with line breaks and tagged _UseThis:, so
                                    // the shape branch prefers them over the EPPlus text.
                                    idImage = cVNodeList.Item(0).InnerText;
                                    string innerTextBox = "";
                                    foreach (XmlElement txBodyChild in cVNodeList[0].ChildNodes)
                                    {
                                        if (txBodyChild.Name.Equals("a:p"))
                                        {
                                            if (innerTextBox.Length > 0)
                                                innerTextBox += "\n";
                                            innerTextBox += txBodyChild.InnerText; //or use .InnerXml so we can get color and font stuff
                                        }
                                    }
                                    if (innerTextBox.Length > 0)
                                        idImage = "_UseThis:" + innerTextBox;
                                }
                                // An md macro gets a preliminary id from its own name; it is
                                // replaced once the anchor is matched to a drawing below.
                                if (macro.StartsWith("md"))
                                {
                                    id = Strings.CodeGroomForInvalidChars(Strings.JSONEncode(macro));
                                }
                            }
                            catch
                            {
                            }

                        }
                        // Counts this anchor before matching, including anchors without a shape
                        // element, so pictures and charts keep their position.
                        imgIndex++;
                        int imgCount = 0;
                        bool idFound = false;
                        string drawingShapeType = "";
                        // Walks the EPPlus drawings up to the one whose 1-based position equals
                        // imgIndex; the type checks below end the loop as soon as one of them
                        // applies.
                        foreach (var drawings in _ws.Drawings)
                        {
                            imgCount++;
                            if (imgIndex == imgCount)
                            {
                                if (drawings is ExcelShape)
                                {
                                    idFound = true;
                                    drawingShapeType = "Shape";
                                    ExcelShape ss = drawings as ExcelShape;
                                    // The paragraph text read from the XML wins over ss.Text when
                                    // it was found.
                                    if (idImage.StartsWith("_UseThis:"))
                                        idImage = idImage.Replace("_UseThis:", "");
                                    else
                                        idImage = ss.Text;
                                    id = ss.Name;
                                    if (macro.Equals("textbox"))
                                    {
                                        // Textbox ids include the sheet name, so boxes with the
                                        // same shape name on different sheets stay distinct.
                                        id = Strings.CodeGroomForInvalidChars(id + "_" + _ws.Name);

                                        // Text containing any of these phrases is cleared, so that
                                        // placeholder text is not shown in the box.
                                        if (idImage.Contains("rows read from the Worksheet")
                                            || idImage.Contains("行をワークシートから読み込みます")
                                            || idImage.Contains("leído las filas de la hoja de cálculo")
                                            || idImage.Contains("leiam linhas da planilha")
                                            || idImage.Contains("lignes lues à partir de la feuille de calcul")
                                            || idImage.Contains("Zeilen lesen aus dem Arbeitsblatt")
                                            || idImage.Contains("righe lette dal foglio di lavoro")
                                            || idImage.Contains("Condition rivit luetaan laskentataulukon")
                                            || idImage.Contains("строки, прочитанный из листа")
                                            || idImage.Contains("从工作表中读取行")
                                            )
                                            idImage = "";
                                    }

                                    try
                                    {

                                        if (macro.Equals("textbox") && colorBack.Equals("#4F81BD", StringComparison.OrdinalIgnoreCase))
                                            colorBack = "#FCFCFC";
                                        // The font color is derived from the background brightness
                                        // with 148 as the threshold; if this throws, the earlier
                                        // colorFor stays.
                                        colorFor = Data.ColorConvertDrawingToHtlm(Data.ColorBrightnessFontColor(colorBack, 148));
                                    }
                                    catch
                                    {
                                        //Colors not always specified in Worksheet.   Black-ish will be returned for background when the color is empty, so no squawking!
                                    }




                                    fromRow = ss.From.Row;
                                    fromRowOff = SheetDrawingOffset(ss.From.RowOff);
                                    toRow = ss.To.Row;
                                    toRowOff = SheetDrawingOffset(ss.To.RowOff);
                                    fromCol = ss.From.Column;
                                    fromColOff = SheetDrawingOffset(ss.From.ColumnOff);
                                    toCol = ss.To.Column;
                                    toColOff = SheetDrawingOffset(ss.To.ColumnOff);

                                    // A textbox linked to a cell gets an mdPictureSet formula in
                                    // the first empty cell of its anchor area, scanning row by
                                    // row.
                                    if (!string.IsNullOrEmpty(textLink) && macro.Equals("textbox"))
                                    {
                                        //find empty cell for formula
                                        bool dataLinkFormulaFound = false;
                                        ExcelRange cell;

                                        for (int r = fromRow; r <= toRow; r++)
                                        {
                                            for (int c = fromCol; c <= toCol; c++)
                                            {
                                                cell = _ws.Cells[r, c];
                                                // A cell counts as empty only with no value and no
                                                // formula, so existing content is never overwritten.
                                                if (cell.Value == null && string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    // For example, id Box1_Sheet1 with the link $A$1
                                                    // writes mdPictureSet("Box1_Sheet1",$A$1).
                                                    if (macro.Equals("textbox"))
                                                        cell.Formula = "mdPictureSet(\"" + id + "\"," + textLink + ")";
                                                    dataLinkFormulaFound = true;
                                                    break;
                                                }
                                            }
                                            if (dataLinkFormulaFound)
                                                break;
                                        }
                                        // This break leaves the drawings loop once a cell has been
                                        // used; otherwise the rows above the anchor are scanned
                                        // next.
                                        if (dataLinkFormulaFound)
                                            break;
                                        // The fallback scans rows from 1 up to just before
                                        // fromRow, across columns 1 to toCol.
                                        for (int r = 1; r < fromRow; r++)
                                        {
                                            for (int c = 1; c <= toCol; c++)
                                            {
                                                cell = _ws.Cells[r, c];
                                                if (cell.Value == null && string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    if (macro.Equals("textbox"))
                                                        cell.Formula = "mdPictureSet(\"" + id + "\"," + textLink + ")";
                                                    dataLinkFormulaFound = true;
                                                    break;
                                                }
                                            }
                                            if (dataLinkFormulaFound)
                                                break;
                                        }
                                    }

                                    break;
                                }
                                if (drawings is ExcelPicture)
                                {
                                    drawingShapeType = "Picture";
                                    idFound = true;
                                    ExcelPicture ss = drawings as ExcelPicture;
                                    // When this yields text, image is no longer empty, so the
                                    // ImageText URL below is not built for the picture.
                                    image = Data.EncryptUrlDataImage(ss.Image, ss.ImageFormat);
                                    id = Strings.CodeGroomForInvalidChars(ss.Name);

                                    fromRow = ss.From.Row;
                                    fromRowOff = SheetDrawingOffset(ss.From.RowOff);
                                    toRow = ss.To.Row;
                                    toRowOff = SheetDrawingOffset(ss.To.RowOff);
                                    fromCol = ss.From.Column;
                                    fromColOff = SheetDrawingOffset(ss.From.ColumnOff);
                                    toCol = ss.To.Column;
                                    toColOff = SheetDrawingOffset(ss.To.ColumnOff);
                                    break;
                                }
                                if (drawings is ExcelChart)
                                {
                                    drawingShapeType = "Chart";
                                    // Charts carry no macro, so they pass the macro check without
                                    // being counted as actions.
                                    macro = "";
                                    idFound = true;
                                    ExcelChart cs = drawings as ExcelChart;
                                    id = Files.GroomInvalidFileNameChars(Strings.CodeGroomForInvalidChars(_ws.Name + "_" + cs.Name));
                                    idImage = cs.Name;
                                    fromRow = cs.From.Row;
                                    fromRowOff = SheetDrawingOffset(cs.From.RowOff);
                                    toRow = cs.To.Row + 1; //NOT SURE WHY, seems short a row when used in javascript on the client
                                    toRowOff = SheetDrawingOffset(cs.To.RowOff);
                                    fromCol = cs.From.Column;
                                    fromColOff = SheetDrawingOffset(cs.From.ColumnOff);
                                    toCol = cs.To.Column;
                                    toColOff = SheetDrawingOffset(cs.To.ColumnOff);
                                    // The chart item gets fromRow+1 and fromCol+1, turning the
                                    // zero-based anchor into a one-based cell position.
                                    ExcelKendoUiChartItem chartItemNew = new ExcelKendoUiChartItem(id, id, _ws.Name, fromRow + 1, fromCol + 1);
                                    int seriesIndex = 0;
                                    foreach (ExcelChartSerie ecs in cs.Series)
                                    {
                                        // Each series entry is labeled with its index; for
                                        // example, the second series gives Series(1) and
                                        // XSeries(1).
                                        string seriesIndexString = "(" + seriesIndex.ToString() + ")";
                                        if (ecs.HeaderAddress != null && !string.IsNullOrEmpty(ecs.HeaderAddress.Address))
                                            chartItemNew.series.Add(new ExcelKendoUiChartItemSeries("HeaderAddress" + seriesIndexString, ecs.HeaderAddress.Address));
                                        if (!string.IsNullOrEmpty(ecs.Series))
                                            chartItemNew.series.Add(new ExcelKendoUiChartItemSeries("Series" + seriesIndexString, ecs.Series));
                                        if (!string.IsNullOrEmpty(ecs.XSeries))
                                            chartItemNew.series.Add(new ExcelKendoUiChartItemSeries("XSeries" + seriesIndexString, ecs.XSeries));
                                        seriesIndex++;
                                    }
                                    _charts.Add(chartItemNew);
                                    // Records that at least one chart exists in the workbook
                                    // output.
                                    _options.chartsPresent = true;
                                    break;
                                }
                            }
                        }
                        // An anchor that matched no shape, picture or chart is reported with its
                        // macro and text, and produces no output.
                        if (!idFound)
                        {
                            ErrorAdd("IMAGE", _ws.Name, macro + " " + idImage.Replace("\n", "  not supported").Trim());
                            continue;
                        }
                        // Anchor indices are zero-based, so adding 1 gives the cell; for example,
                        // row 0 and column 1 give B1.
                        string topLeftCell = Data.ExcelCellRef(fromRow + 1, fromCol + 1);
                        string optionalOffsets = "";
                        if (fromRow < 0 || fromCol < 0 || topLeftCell.Length == 0)
                        {
                            topLeftCell = "B2";
                        }
                        else
                        {
                            // maxRow and maxCol grow to one past the furthest anchor end, so the
                            // client can scroll slightly beyond the drawing.
                            if (toRow > _images.maxRow)
                                _images.maxRow = toRow + 1; //for scroll making since of readability, a row occasionally can't scroll to
                            if (toCol > _images.maxCol)
                                _images.maxCol = toCol + 1; //for scroll making since of readability, a column occasionally can't scroll to
                            // offsetX is always written, while offsetY is written only when it is
                            // positive.
                            optionalOffsets = ",offsetX:" + fromColOff.ToString().Replace(",", ".");
                            if (fromRowOff > 0)
                                optionalOffsets += ",offsetY:" + fromRowOff.ToString().Replace(",", ".");
                            // Sums the visible column widths: fromPixelX covers columns 1 to
                            // fromCol and toPixelX covers columns 1 to toCol, so their difference
                            // spans the drawing; hidden or zero-width columns add nothing.
                            for (int i = 1; i <= toCol; i++)
                            {
                                if (i > toCol)
                                    break;
                                if (_ws.Column(i).Width <= 0 || _ws.Column(i).Hidden)
                                    continue;
                                if (i <= fromCol)
                                    fromPixelX += _ws.Column(i).Width;
                                if (i <= toCol)
                                    toPixelX += _ws.Column(i).Width;
                            }
                            // Rows are summed the same way, adding 1 for each visible row; for
                            // example, two rows of height 15 give 32.
                            for (int j = 1; j <= toRow + 1; j++)
                            {
                                if (j > toRow)
                                    break;
                                if (_ws.Row(j).Height <= 0 || _ws.Row(j).Hidden)
                                    continue;
                                if (j <= fromRow)
                                    fromPixelY += _ws.Row(j).Height + 1; //1 pixel between each row
                                if (j <= toRow)
                                    toPixelY += _ws.Row(j).Height + 1; //1 pixel between each row
                            }
                        }
                        // Scales the width difference with PixelScale, then subtracts the start
                        // offset and adds the end offset; any result under 10 falls back to 100.
                        int width = PixelScale(toPixelX - fromPixelX) - fromColOff + toColOff;
                        if (width < 10)
                            width = 100;
                        // Uses row heights directly and scales the offsets by .75; rows summing to
                        // 40 with offsets 8 and 4 give 40-6+3=37, and any result under 10 becomes
                        // 50.
                        int height = (int)(toPixelY - fromPixelY) - (int)(fromRowOff * .75) + (int)(toRowOff * .75);
                        if (height < 10)
                            height = 50;
                        if (macro.Length > 0)
                        {
                            // The macro must appear inside this comma-joined list, which is a
                            // substring test; otherwise the drawing is reported and dropped
                            // without output.
                            if ("textbox,mdRecalcActiveWorksheet,mdRecalcActiveWorkbook,mdRecalcNamedRange,mdWriteBack,mdWriteBackValidate,mdRunTasks,mdDrillThrough,mdPrintPreview,mdWorksheetFirst,mdWorksheetPrevious,mdWorksheetNext,mdWorksheetLast".Contains(macro) == false)
                            {
                                ErrorAdd("MACRO", _ws.Name, macro + " is not supported");
                                continue;
                            }
                            _images.actionCount++;  //total count of textboxes, buttons, and chart inclusion found
                        }
                        if (idImage.Equals("Print Preview", StringComparison.OrdinalIgnoreCase))
                            idImage = "Download"; //Mac bug with download when PDF is used, but URL always reurns a PDF filename
                        // imageCode is the key used both in the client drawings entry and in
                        // _images; shapes that are not textboxes add the first six characters,
                        // upper-cased, of a SHA1 over the macro, text, size and colors, so a
                        // restyled button gets a new code.
                        string imageCode = id;
                        if (macro.StartsWith("textbox"))
                        {
                            imageCode = Strings.CodeGroomForInvalidChars(id);// macro = "textbox_" now
                        }
                        else if (drawingShapeType == "Shape")
                            imageCode = Strings.CodeGroomForInvalidChars(id + "_" + Data.HashSHA1(macro + ";" + idImage + ";" + width + ";" + height + ";" + colorBack + ";" + colorFor).Substring(0, 6).ToUpper());

                        // Only drawings without embedded picture data get a text image URL from
                        // the ImageText endpoint.
                        if (image.Length == 0)
                        {
                            if ((idImage.Contains("<br>")))
                                idImage = idImage.Replace("<br>", "\n");
                            else //no linefields, but maybe we can help out wit html formatting
                            {
                                // For text with exactly one space and no line break, that space
                                // becomes a line break when the height is over 20 or the length
                                // times 10 reaches the width; for example, Write Back in a box 30
                                // high becomes two lines.
                                if (!idImage.Contains("\n") && (idImage.Trim().Length - idImage.Trim().Replace(" ", "").Length == 1))
                                {
                                    idImage = idImage.Replace(" / ", "_/_").Replace(" - ", "_-_");
                                    if (idImage.Contains("\n") || height > 20 || (idImage.Length * 10) >= width)
                                        idImage = idImage.Replace(" ", "\n");
                                    idImage = idImage.Replace("_", " ");
                                }
                            }
                            string moreOptions = "";
                            // White text gets a larger font for md buttons, 12 and bold instead of
                            // 11; textboxes are left aligned at size 10 in both cases.
                            if (colorFor.Equals("#ffffff", StringComparison.OrdinalIgnoreCase))
                            {
                                if (macro.StartsWith("md"))
                                    moreOptions += "&fsize=12&fBold=1";
                                else if (macro.StartsWith("textbox"))
                                    moreOptions += "&fsize=10&align=left";
                                else
                                    moreOptions += "&fsize=10";

                            }
                            else
                            {
                                if (macro.StartsWith("md"))
                                    moreOptions += "&fsize=11";
                                else if (macro.StartsWith("textbox"))
                                    moreOptions += "&fsize=10&align=left";
                                else
                                    moreOptions += "&fsize=10";
                            }
                            // md buttons default to a 2-pixel border in dark gray, while other
                            // drawings default to 1 pixel in mid gray; a measured border enlarges
                            // the box by twice its width, so a width of 2 adds 4 to each side
                            // length.
                            if (macro.StartsWith("md"))
                            {
                                moreOptions += "&padWidth=7";
                                if (borderWidth > 0)
                                {
                                    width += borderWidth * 2;
                                    height += borderWidth * 2;
                                    moreOptions += "&borderWidth=" + borderWidth.ToString() + "&padWidth=" + (borderWidth + 2).ToString();
                                }
                                else
                                {
                                    moreOptions += "&padWidth=3&borderWidth=2";
                                }
                                if (borderColor.Length > 0)
                                {
                                    moreOptions += "&borderColor=" + Data.UrlEncode(borderColor); //might make this Gray Style its own color options VBA
                                }
                                else
                                {
                                    moreOptions += "&borderColor=" + Data.UrlEncode("#404040");
                                }
                            }
                            else
                            {
                                if (borderWidth > 0)
                                {
                                    width += borderWidth * 2;
                                    height += borderWidth * 2;
                                    moreOptions += "&borderWidth=" + borderWidth.ToString() + "&padWidth=" + (borderWidth + 2).ToString();
                                }
                                else
                                {
                                    moreOptions += "&padWidth=3&borderWidth=1";
                                }
                                if (borderColor.Length > 0)
                                {
                                    moreOptions += "&borderColor=" + Data.UrlEncode(borderColor); //might make this Gray Style its own color options VBA
                                }
                                else
                                {
                                    moreOptions += "&borderColor=" + Data.UrlEncode("#808080");
                                }
                            }
                            // Charts are drawn as a gray placeholder with light text.
                            if (drawingShapeType.Equals("Chart"))
                            {
                                colorBack = "#808080";
                                colorFor = "#EEEEEE";
                            }
                            //URL Local from Excel File upload directly to website
                            image = _urlBase + "/ImageText/?text=" + Data.UrlEncode(idImage) + moreOptions + "&fName=Arial&fColor=" + Data.UrlEncode(colorFor) + "&bColor=" + Data.UrlEncode(colorBack) + "&boxWidth=" + width + "&boxHeight=" + height + "&imageCode=" + Data.UrlEncode(imageCode);
                            if (borderColor.Length > 0)
                            {
                                if (image.Contains("&borderColor=") == false)
                                    image += "&borderColor=" + Data.UrlEncode(borderColor);
                                if (image.Contains("&borderWidth=") == false)
                                    image += "&borderWidth=1";
                            }

                        }
                        // A textbox macro carries its text after textbox_; SheetsToJson later
                        // matches on this form and may reset it to textbox_.
                        if (macro.Equals("textbox"))
                            macro = macro + "_" + idImage;
                        _images.AddIfNotPresent(imageCode, id, macro, image, _ws.Name, toRow, toCol); //id for ajax calls should be Groomed, or no match will be found.
                        if (sb.Length > 0)
                            sb.Append(",\n");
                        // An example entry is
                        // {topLeftCell:"B3",offsetX:4,width:120,height:40,image:"Btn_ABC123"}.
                        sb.Append("{topLeftCell:\"" + topLeftCell + "\"" + optionalOffsets + ",width:" + width + ",height:" + height + ",image:\"" + imageCode + "\"}");
                    }
                }

                // With no drawings, no drawings text is produced at all.
                if (sb.Length == 0)
                    return "";
                return ",drawings:[" + sb.ToString() + "]\n";
            }
            catch (Exception ex)
            {
                ErrorAdd("Drawing", _ws.Name, ex.Message);
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// get if formula relates to doownlist or data validation row and col counts
        /// </summary>
        /// <param name="formulaRowIndex"></param>
        /// <param name="formulaColIndex"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        /// <returns></returns>
        public bool SheetListAndSheetRowColCountGet(int formulaRowIndex, int formulaColIndex, out int rowCount, out int colCount)
        {
            // The formula's cell address is looked up in the validation XML; both counts stay -1
            // when nothing matches.
            string formulaAddress = Data.ExcelCellRef(formulaRowIndex, formulaColIndex);
            rowCount = -1;
            colCount = -1;
            XmlNodeList extLstNode = _ws.WorksheetXml.GetElementsByTagName("extLst");

            if (extLstNode.Count >= 1) // Will only be one worksheet
            {
                try
                {
                    // Reads the children of the first child of the first extLst; any error here is
                    // swallowed and the plain dataValidations check runs instead.
                    XmlNodeList ext = extLstNode[0].ChildNodes[0].ChildNodes;
                    if (SheetListAndSheetRowColCountGetXml(ext, formulaAddress, out rowCount, out colCount))
                        return true;
                }
                catch
                {
                }
            }
            // Falls back to the standard dataValidations elements when the extLst lookup found
            // nothing.
            XmlNodeList dataValidationsList = _ws.WorksheetXml.GetElementsByTagName("dataValidations");
            if (dataValidationsList.Count >= 1) // Will only be one worksheet
            {
                if (SheetListAndSheetRowColCountGetXml(dataValidationsList, formulaAddress, out rowCount, out colCount))
                    return true;
            }


            // Neither source had a validation covering this address.
            return false;
        }

        #endregion public
    }
}
